using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GARRENO.Tests
{
    /// <summary>
    /// Drives the programs' windows as a player would: their own handlers are called by name, and
    /// modal dialogs are answered from a timer while they are open.
    /// </summary>
    static class Gui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // a window's failure fails the test instead of waiting in Mono's error dialog
        static Gui()
        {
            Application.ThreadException += (s, e) => { throw new Exception("window failed", e.Exception); };
        }

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            while (type.GetMethod(method, Any) == null)
                type = type.BaseType;
            return type.GetMethod(method, Any).Invoke(target, args);
        }

        public static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        public static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }

        /// <summary>
        /// Pumps messages until the condition holds or twenty seconds pass.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        /// <summary>
        /// Runs action while answer is given, once and on the window's thread, each modal dialog that
        /// opens.
        /// </summary>
        public static void Answering(Action<Form> answer, Action action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            Form answered = null;
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal != null && modal != answered)
                {
                    answered = modal;
                    answer(modal);
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>
        /// Runs a test's windows on a thread of their own. Mono leaves the quit message of an
        /// Application.Exit in the queue of the thread that first used windows, where it would end
        /// a later test's message loop, and after it a new thread's timers tick only once a window
        /// of that thread has been shown.
        /// </summary>
        public static void OnOwnThread(Action action)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (Form first = new Form())
                        first.Show();
                    action();
                }
                catch (Exception e) { failure = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception("failed on its own thread", failure);
        }

        /// <summary>
        /// Answers Mono's file dialog with a path.
        /// </summary>
        public static void ChooseFile(Form dialog, string path)
        {
            ComboBox name = Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            name.Text = path;
            Descendants(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c))
                    yield return d;
            }
        }
    }
}
