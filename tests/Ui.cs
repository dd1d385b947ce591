using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    /// Starts the program as its users do, through Program.Main, on a UI thread of its own, and
    /// runs a test on its window once it is shown; the window is closed after. Message boxes are
    /// closed and their texts kept; other modal dialogs go to Dialog. Also reaches the forms'
    /// private controls and handlers.
    /// </summary>
    static class Ui
    {
        public static List<string> Messages = new List<string>();
        public static Action<Form> Dialog = null;

        public static void Run(Action<FormMain> body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                FreshStart();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    FormMain form = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
                    if (form == null || !form.Visible) return;
                    Application.Idle -= idle;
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
                Application.Idle += idle;
                // The first program run in this domain becomes its entry assembly, as in a copy
                // started with mono.
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(FormMain).Assembly.Location);
                timer.Dispose();
            });
            Messages.Clear();
            Dialog = null;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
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
                    Action<Form> dialog = Dialog;
                    Dialog = null;
                    dialog(form);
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
        /// Settings as a first start has them, and a table worker that may start again, as in a
        /// new copy of the program.
        /// </summary>
        private static void FreshStart()
        {
            Settings.Default.Reset();
            Settings.Default.Save();
            Type table = typeof(DashboardNetworkTable);
            BackgroundWorker worker = (BackgroundWorker)table.GetField("_bw", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (worker != null && (bool)table.GetField("_shutdown", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
            {
                WaitFor(() => !worker.IsBusy);
                table.GetField("_bw", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                table.GetField("_shutdown", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            }
        }
    }
}
