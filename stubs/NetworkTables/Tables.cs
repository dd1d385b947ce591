// Stand-in for a NetworkTables library: the table interfaces that the dashboard uses.
namespace NetworkTables.Tables
{
    public interface ITable
    {
        bool PutString(string key, string value);
        string GetString(string key, string defaultValue);
        bool PutNumber(string key, double value);
        double GetNumber(string key, double defaultValue);
    }

    /// <summary>
    /// Hears a change of one entry. The value is a string or a double.
    /// </summary>
    public interface ITableListener
    {
        void ValueChanged(ITable source, string key, object value, NotifyFlags flags);
    }
}
