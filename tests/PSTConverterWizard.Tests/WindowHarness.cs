using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PSTConverterWizard;

namespace PSTConverterWizard.Tests
{
    /// <summary>The program's window on a UI thread of its own, driven as the program and its user drive it.</summary>
    public sealed class WindowHarness : IDisposable
    {
        static Control uiHost;
        static readonly object uiLock = new object();

        public readonly MainWindow Window;
        public readonly List<string> MessageBoxTitles = new List<string>();
        public readonly List<string> MessageBoxTexts = new List<string>();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pstcw-" + Guid.NewGuid().ToString("N"));
        readonly string startDirectory = Directory.GetCurrentDirectory();

        public WindowHarness()
        {
            lock (uiLock)
            {
                if (uiHost == null || uiHost.IsDisposed)
                {
                    var ready = new ManualResetEventSlim();
                    // The UI thread invokes through a hidden control: no form of the tests is there to own a message box.
                    var thread = new Thread(() =>
                    {
                        uiHost = new Control();
                        uiHost.CreateControl();
                        ready.Set();
                        Application.Run();
                    });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    ready.Wait();
                    // The first window Mono shows can lose a cross-thread call; one shown and closed first settles it.
                    OnUiHost(() => { var first = new MainWindow(); first.Show(); first.Dispose(); return 0; });
                }
            }
            Directory.CreateDirectory(Folder);
            Window = OnUi(() => { var window = new MainWindow(); window.Show(); return window; });
            Set("strInstallationPath", Folder);
        }

        /// <summary>The source folder and the output folder, written with backslashes as the program writes them.</summary>
        public string SourceDir { get { return Folder + "\\Mail"; } }
        public string OutDir { get { return Folder + "\\out"; } }

        /// <summary>Picks the source files and the output folder as the window does before a routine runs.</summary>
        public void Prepare(params string[] sourceFiles)
        {
            Set("strSourceDirectory", SourceDir);
            Set("srcMboxFiles", sourceFiles.ToList());
            OnUi(() => Control<TextBox>("txtOutputFolder").Text = OutDir);
        }

        /// <summary>Writes an mbox of count messages at the relative path below the source folder and returns its path.</summary>
        public string AddMbox(string relative, int count)
        {
            string path = Path.Combine(Folder, "Mail", relative.Replace('\\', '/'));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var writer = new StreamWriter(path))
            {
                for (int i = 1; i <= count; i++)
                {
                    writer.Write("From sender@example.com Mon Jan  1 10:00:00 2024\n");
                    writer.Write("From: Sender <sender@example.com>\nTo: someone@example.com\nSubject: Message " + i + "\n");
                    writer.Write("Content-Type: text/plain\n\nBody of message " + i + "\n\n");
                }
            }
            return SourceDir + "\\" + relative;
        }

        /// <summary>The files below a folder of the test, relative to it with "/" between the parts.</summary>
        public string[] FilesBelow(string relative)
        {
            string root = Path.Combine(Folder, relative);
            if (!Directory.Exists(root))
                return new string[0];
            return Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f.Substring(root.Length + 1)).OrderBy(f => f).ToArray();
        }

        public void RunRoutine(string name) { OnWorker(() => Call(name)); }

        /// <summary>Chooses the routine in the list and starts it with Convert's second step, as btnStop_Click does, then waits for it.</summary>
        public void Convert(string routine, int fileCount)
        {
            OnUi(() => Control<ListBox>("lstConversion").SelectedItem = routine);
            OnUi(() => Call("btnConvert_Click", fileCount));
            WaitForJob();
        }

        /// <summary>Waits for the routine that Convert started on thdProcess.</summary>
        public void WaitForJob()
        {
            var thread = (Thread)Get("thdProcess");
            if (thread != null)
                OnWorker(() => thread.Join());
        }

        public T OnUi<T>(Func<T> func) { return OnUiHost(func); }

        static T OnUiHost<T>(Func<T> func) { return (T)uiHost.Invoke(func); }

        public void OnUi(Action action) { uiHost.Invoke(action); }

        public object Get(string name)
        {
            return typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window);
        }

        public void Set(string name, object value)
        {
            typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Window, value);
        }

        public T Control<T>(string name) where T : Control { return (T)Get(name); }

        public object Call(string name, params object[] args)
        {
            MethodInfo method = typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try { return method.Invoke(Window, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>Runs the action on a worker thread, as the program runs its jobs, closing each message box it shows as a user would.</summary>
        public void OnWorker(Action action)
        {
            Exception failure = null;
            var worker = new Thread(() => { try { action(); } catch (Exception ex) { failure = ex; } });
            worker.IsBackground = true;
            worker.Start();
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while (!worker.Join(100))
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("The job did not end.");
                CloseMessageBoxes();
                // Mono's X11 loop can sleep through a wake-up while no input arrives; a user's mouse would wake it.
                uiHost.BeginInvoke(new Action(() => { }));
            }
            if (failure != null)
                throw failure;
        }

        /// <summary>The button the user presses on a message box that has it; other boxes are closed.</summary>
        public DialogResult Answer = DialogResult.None;

        /// <summary>Answers each message box that is up.</summary>
        public void CloseMessageBoxes()
        {
            Form[] forms;
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            foreach (Form form in forms)
            {
                if (form.GetType().Name.Contains("MessageBox") && form.IsHandleCreated && form.Visible)
                    form.BeginInvoke(new Action(() =>
                    {
                        if (form.IsDisposed || !form.Visible)
                            return;
                        MessageBoxTitles.Add(form.Text);
                        MessageBoxTexts.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                        Button button = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == Answer.ToString());
                        if (button != null)
                            button.PerformClick();
                        else
                            form.Close();
                    }));
            }
        }

        public void Dispose()
        {
            try { OnUi(() => Window.Dispose()); } catch { }
            Directory.SetCurrentDirectory(startDirectory);
            try { Directory.Delete(Folder, true); } catch { }
        }
    }
}
