/*
 * Tests for the DLL and Run helpers. The DLL tests scan this test assembly, whose greeter types
 * give the loader two concrete implementations of one interface and one abstract one. Other tests
 * start an external process, loop a function on a background thread under each error policy, and
 * send a completion callback to a form's UI thread. Each thread test joins with a timeout, so a
 * hang fails the test instead of blocking the run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RENVEVIK;
using Xunit;

namespace RENVEVIK.Tests
{
    public interface IGreeter
    {
        string Greet();
    }

    /// <summary>
    /// Listed before the greeters, so the DLL loader meets an abstract implementation first.
    /// </summary>
    public abstract class GreeterBase : IGreeter
    {
        public abstract string Greet();
    }

    public class EnglishGreeter : IGreeter
    {
        public string Greet() { return "hello"; }
    }

    public class NorwegianGreeter : IGreeter
    {
        public string Greet() { return "hei"; }
    }

    /// <summary>
    /// No type in this assembly implements it, so the loader throws NotImplementedException.
    /// </summary>
    public interface INotImplemented
    {
    }

    public class RunTests
    {
        /// <summary>
        /// The path of this test DLL on disk, which the loader scans.
        /// </summary>
        static readonly string thisDll = typeof(RunTests).Assembly.Location;

        [Fact]
        public void DllFindsAndCreatesTheImplementations()
        {
            Assert.True(DLL.Implements(thisDll, typeof(IGreeter)));
            Assert.False(DLL.Implements(thisDll, typeof(INotImplemented)));

            // Which implementation comes back is not fixed, so either greeting passes.
            Assert.Contains(DLL.GetInstance<IGreeter>(thisDll).Greet(), new[] { "hello", "hei" });
            var all = DLL.GetAllInstances<IGreeter>(thisDll);
            // The results are sorted because their order is not fixed; exactly two come back, so
            // the abstract GreeterBase is not created.
            Assert.Equal(new[] { "hei", "hello" }, all.Select(g => g.Greet()).OrderBy(s => s));

            Assert.Throws<NotImplementedException>(() => DLL.GetInstance<INotImplemented>(thisDll));
            Assert.Throws<NotImplementedException>(() => DLL.GetAllInstances<INotImplemented>(thisDll));
        }

        [Fact]
        public void ProcessStartsAProgramWithItsArguments()
        {
            string file = Path.GetTempFileName();
            // The shell writes to a temp file, which is the test's proof that the program ran with
            // its arguments.
            var process = Run.Process("/bin/sh", new[] { "-c", $"'echo started > {file}'" }, true);
            Assert.True(process.WaitForExit(10000));
            Assert.Equal("started\n", File.ReadAllText(file));
            File.Delete(file);

            // A missing program surfaces as Win32Exception, the exception that Process.Start
            // raises.
            Assert.Throws<Win32Exception>(() => Run.Process("/no/such/program", new string[0], false));
        }

        [Fact]
        public void ThreadRunsTheGivenCountThenCallsBackWithTheLastResult()
        {
            int runs = 0;
            object callbackValue = null;
            // With a count of 3 and an argument of 10, the function returns 10, 20 and then 30.
            // The callback receives only the last result, 30.
            System.Threading.Thread thread = Run.Thread(arg => ++runs * (int)arg, 10, ThreadPriority.Normal,
                value => callbackValue = value, ErrorHandlers.Continue_Callback, null, 3, 1);

            Assert.True(thread.IsBackground);
            Assert.True(thread.Join(10000));
            Assert.Equal(3, runs);
            Assert.Equal(30, callbackValue);
        }

        /// <summary>
        /// Every run throws. The Continue policies still run all 3 times and the Break policies
        /// stop after the first, while only the Callback policies call back.
        /// </summary>
        [Theory]
        [InlineData(ErrorHandlers.Continue_Callback, 3, true)]
        [InlineData(ErrorHandlers.Continue_NoCallback, 3, false)]
        [InlineData(ErrorHandlers.Break_Callback, 1, true)]
        [InlineData(ErrorHandlers.Break_NoCallback, 1, false)]
        public void ErrorHandlersDecideWhetherTheLoopStopsAndTheCallbackRuns(ErrorHandlers policy, int expectedRuns, bool expectedCallback)
        {
            int runs = 0;
            bool calledBack = false;
            System.Threading.Thread thread = Run.Thread(() => { runs++; throw new InvalidOperationException(); },
                ThreadPriority.Normal, () => calledBack = true, policy, null, 3, 1);

            Assert.True(thread.Join(10000));
            Assert.Equal(expectedRuns, runs);
            Assert.Equal(expectedCallback, calledBack);
        }

        [Fact]
        public void WithAFormTheCallbackRunsOnTheFormsUIThread()
        {
            Form form = null;
            int uiThread = 0, callbackThread = 0;
            var shown = new ManualResetEventSlim();
            // The form needs its own STA thread running a message loop, so the callback can be
            // marshalled to it; Shown signals that the loop is running.
            var ui = new System.Threading.Thread(() =>
            {
                uiThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
                form = new Form();
                form.Shown += (sender, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.Wait(TimeSpan.FromSeconds(30)));

            int runs = 0;
            Run.Thread(() => runs++, ThreadPriority.Normal,
                () => callbackThread = System.Threading.Thread.CurrentThread.ManagedThreadId,
                ErrorHandlers.Continue_Callback, form, 2, 1).Join(10000);

            // The form is closed through Invoke so that it happens on its own thread, and closing
            // it ends Application.Run so the UI thread can be joined.
            form.Invoke(new MethodInvoker(form.Close));
            Assert.True(ui.Join(10000));
            Assert.Equal(2, runs);
            Assert.Equal(uiThread, callbackThread);
        }
    }
}
