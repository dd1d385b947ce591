using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SelmeNex.Properties;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SelmeNex.Tests
{
    /// <summary>
    /// Starts the program as its users do, through Program.Main, and runs a test on its window
    /// once it is shown; the window is closed after. Every run is on the same UI thread, so work
    /// that an earlier window left behind still ends there. Message boxes are closed and their
    /// texts kept; other modal dialogs go to Dialog. Also reaches the forms' private controls and
    /// handlers.
    /// </summary>
    static class Ui
    {
        public static List<string> Messages = new List<string>();
        public static Action<Form> Dialog = null;
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private static Thread _thread = null;

        public static void Run(Action<FormMain> body, bool freshSettings = true)
        {
            if (_thread == null)
            {
                _thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    foreach (Action work in _work.GetConsumingEnumerable()) work();
                });
                _thread.IsBackground = true;
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
            }
            Messages.Clear();
            Dialog = null;
            Exception error = null;
            bool ran = false;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                _work.Add(() =>
                {
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) => AnswerDialogs();
                    timer.Start();
                    EventHandler idle = null;
                    idle = (s, e) =>
                    {
                        FormMain form = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                        if (form == null || !form.Visible) return;
                        Application.Idle -= idle;
                        ran = true;
                        try
                        {
                            body(form);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        if (!form.IsDisposed) form.Close();
                    };
                    try
                    {
                        FreshStart(freshSettings);
                        Application.Idle += idle;
                        // The first program run in this domain becomes its entry assembly, as in
                        // a copy started with mono.
                        AppDomain.CurrentDomain.ExecuteAssembly(typeof(FormMain).Assembly.Location);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    timer.Dispose();
                    done.Set();
                });
                if (!done.WaitOne(120000)) throw new TimeoutException("The test did not end");
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            if (!ran) throw new InvalidOperationException("The program's window was not shown");
        }

        private static void AnswerDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Field<string>(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                }
                else if (form.Modal && Dialog != null)
                {
                    // Answered from the dialog's own message loop, so that a message box it opens
                    // is closed by the next tick.
                    Action<Form> dialog = Dialog;
                    Dialog = null;
                    form.BeginInvoke((MethodInvoker)(() => dialog(form)));
                }
            }
        }

        public static void WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) throw new TimeoutException("Condition not met in time");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void ShowTab(FormMain form, string page)
        {
            Field<TabControl>(form, "tabControlDashboard").SelectedTab = Field<TabPage>(form, page);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)FindField(target, name).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            FindField(target, name).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (method != null) return method.Invoke(target, args);
            }
            throw new MissingMethodException(name);
        }

        private static FieldInfo FindField(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null) return field;
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// A table worker that may start again, as in a new copy of the program, and settings as a
        /// first start has them unless the test keeps them.
        /// </summary>
        private static void FreshStart(bool freshSettings)
        {
            if (freshSettings)
            {
                foreach (SettingsProperty property in Settings.Default.Properties)
                {
                    string value = property.DefaultValue as string;
                    Settings.Default[property.Name] = string.IsNullOrEmpty(value) || property.PropertyType == typeof(string) ? property.DefaultValue
                        : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value);
                }
                Settings.Default.Save();
            }
            // A closed window's worker ends on its own; then the table's state is that of a new
            // copy.
            Type table = typeof(DashboardNetworkTable);
            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            BackgroundWorker worker = (BackgroundWorker)table.GetField("_bw", flags).GetValue(null);
            if (worker != null && (bool)table.GetField("_shutdown", flags).GetValue(null))
            {
                WaitFor(() => !worker.IsBusy);
                foreach (string name in new[] { "_bw", "_networkTable", "_tableListener" }) table.GetField(name, flags).SetValue(null, null);
                foreach (string name in new[] { "_shutdown", "_connected" }) table.GetField(name, flags).SetValue(null, false);
                foreach (string name in new[] { "_keyNames", "_keysThatAreString" }) ((List<string>)table.GetField(name, flags).GetValue(null)).Clear();
            }
        }
    }
}
