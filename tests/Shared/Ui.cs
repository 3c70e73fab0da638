using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TestHelpers
{
    /// <summary>
    /// Runs WinForms code on one STA thread kept for all tests, as the tray has one UI thread: Mono
    /// posts every WinForms synchronization context to the thread that created the first one.
    /// </summary>
    internal static partial class Ui
    {
        private static readonly BlockingCollection<Action> Actions = new BlockingCollection<Action>();
        private static readonly Thread Thread = StartThread();

        public static void Run(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            Actions.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "UI thread did not finish");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static Thread StartThread()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var action in Actions.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        public static void PumpUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int ms)
        {
            var watch = Stopwatch.StartNew();
            PumpUntil(() => watch.ElapsedMilliseconds >= ms, ms + 1000);
        }

        /// <summary>A private field of a control, as the designer code names it.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null) return (T)field.GetValue(owner);
            }

            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Calls a private event handler of a control, as WinForms would on the event.</summary>
        public static void Handle(object owner, string handler, EventArgs args) =>
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, args });

        /// <summary>Calls a protected On... method of a control, as WinForms does on the event (OnClick for a user's click).</summary>
        public static void Raise(Control control, string method, EventArgs args) =>
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

        public static T[] Rows<T>(Control table) => table.Controls.OfType<T>().ToArray();

        public static Form Host(Control control)
        {
            var form = new Form { Width = 700, Height = 500 };
            form.Controls.Add(control);
            form.Show();
            return form;
        }
    }
}
