/*
 * Tests the sender over real net.tcp channels, and the workflow sample. One test starts the built
 * Sender executable under mono and reads its first output line to know both hosts are open. It
 * then subscribes a duplex client, types lines into the program's standard input, and waits for
 * those lines and for heartbeats to arrive. Another test hosts MessageSender in-process and aborts
 * a client, to check that the sender's subscriptions on EventEngine go away. The last runs
 * Workflow1 and closes each form it shows from a background thread, recording whether Start had
 * already returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using Thoughtworks.SAOT.Object;
using Thoughtworks.SAOT.Sender;
using Message = Thoughtworks.SAOT.Object.Message;
using Xunit;

namespace Thoughtworks.SAOT.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Callbacks may arrive on several threads at once and are not posted to a synchronization
        /// context, which is why Messages is locked and HeartBeats is incremented with Interlocked.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        private class Client : IMessageSenderCallBack
        {
            public List<Message> Messages = new List<Message>();
            public int HeartBeats;

            public void SendMessage(Message message)
            {
                lock (Messages)
                    Messages.Add(message);
            }

            public void SendHeartBeat()
            {
                Interlocked.Increment(ref HeartBeats);
            }
        }

        /// <summary>
        /// Polls every 100 ms for up to 20 seconds and returns either way, so a timeout shows up as
        /// a failed assertion in the caller rather than as an exception.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(100);
        }

        [Fact]
        public void SenderPushesTypedLinesAndHeartBeatsToAClient()
        {
            // The executable path is quoted so that a base directory containing spaces stays a
            // single argument.
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Thoughtworks.SAOT.Sender.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process program = Process.Start(start))
            {
                try
                {
                    // Main prints this line only after opening both hosts, so reading it means
                    // both endpoints are listening.
                    Assert.StartsWith("Listening on", program.StandardOutput.ReadLine());
                    NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                    Client client = new Client();
                    DuplexChannelFactory<IMessageSender> factory = new DuplexChannelFactory<IMessageSender>(new InstanceContext(client),
                        binding, new EndpointAddress("net.tcp://127.0.0.1:8731/MessageSender"));
                    // Init registers this client for pushed messages, and the lines are written
                    // only after it returns so the client is already registered when they are
                    // pushed.
                    factory.CreateChannel().Init();
                    program.StandardInput.WriteLine("first");
                    program.StandardInput.WriteLine("second");
                    // Waits for both lines and at least one heartbeat; the assertions below then
                    // report whichever part did not arrive.
                    WaitFor(() => client.Messages.Count == 2 && client.HeartBeats > 0);

                    Assert.Equal(new[] { "first", "second" }, client.Messages.ConvertAll(message => message.Content));
                    // Typed lines go through the "Console" box that Main registers, so each
                    // message is expected to carry that FunctionCode and a creation time.
                    Assert.All(client.Messages, message => Assert.Equal("Console", message.FunctionCode));
                    Assert.All(client.Messages, message => Assert.NotEqual(DateTime.MinValue, message.Createtime));
                    Assert.True(client.HeartBeats > 0);
                    // Calls DoWork on the second host's endpoint and checks only that the call
                    // completes without a fault.
                    new ChannelFactory<ISAOTService>(binding, "net.tcp://127.0.0.1:8732/SAOTService").CreateChannel().DoWork();

                    // An open session can hold the program's ServiceHost.Close for up to its 10-second CloseTimeout.
                    factory.Close();
                    // An empty line ends Main's read loop, after which it closes both hosts and
                    // exits.
                    program.StandardInput.WriteLine();
                    Assert.True(program.WaitForExit(10000));
                }
                finally
                {
                    // If an assertion failed before the program exited, it is killed so that no
                    // sender process stays behind holding its endpoints.
                    if (!program.HasExited)
                        program.Kill();
                }
            }
        }

        /// <summary>
        /// Uses reflection to read the private static delegate field behind the named EventEngine
        /// event, and counts only handlers whose target is a MessageSender. A null field means no
        /// handlers and counts as 0.
        /// </summary>
        private static int SubscribedSenders(string eventName)
        {
            Delegate handlers = (Delegate)typeof(EventEngine).GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return handlers == null ? 0 : handlers.GetInvocationList().Count(handler => handler.Target is MessageSender);
        }

        [Fact]
        public void SenderDropsAClientWhoseChannelIsGone()
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            // MessageSender is hosted in this process so that EventEngine's static events can be
            // inspected directly, on an endpoint separate from the Sender program's.
            ServiceHost host = new ServiceHost(typeof(MessageSender));
            host.AddServiceEndpoint(typeof(IMessageSender), binding, "net.tcp://127.0.0.1:8741/MessageSender");
            host.Open();
            try
            {
                DuplexChannelFactory<IMessageSender> factory = new DuplexChannelFactory<IMessageSender>(new InstanceContext(new Client()),
                    binding, new EndpointAddress("net.tcp://127.0.0.1:8741/MessageSender"));
                factory.CreateChannel().Init();
                // One client's Init is expected to subscribe exactly one MessageSender to each of
                // the two events.
                Assert.Equal(1, SubscribedSenders("HeartBeatEvent"));
                Assert.Equal(1, SubscribedSenders("MessageSending"));

                // Abort drops the connection without closing the session, so the sender has to
                // notice the broken channel by itself.
                factory.Abort();
                // Unsubscribing can lag behind the abort, so the test polls instead of checking at
                // once.
                WaitFor(() => SubscribedSenders("HeartBeatEvent") + SubscribedSenders("MessageSending") == 0);

                Assert.Equal(0, SubscribedSenders("HeartBeatEvent"));
                Assert.Equal(0, SubscribedSenders("MessageSending"));
            }
            finally
            {
                // Abort returns without waiting for open sessions to close.
                host.Abort();
            }
        }

        [Fact]
        public void WorkflowShowsItsBoxOnlyInStateActivity1()
        {
            bool started = false;
            bool done = false;
            List<bool> shownAfterStart = new List<bool>();
            // The closer thread closes every form the workflow opens, so a box that blocks until
            // it is closed cannot hang the test. For each form it records whether Start had
            // already returned.
            Thread closer = new Thread(() =>
            {
                while (!done)
                {
                    WaitFor(() => done || (Application.OpenForms.Count > 0 && Application.OpenForms[0].IsHandleCreated));
                    if (done)
                        break;
                    Form box = Application.OpenForms[0];
                    shownAfterStart.Add(started);
                    // Close has to run on the form's own UI thread, hence Invoke.
                    box.Invoke(new MethodInvoker(box.Close));
                    // Waits for the form to go away before looking for the next one, so that one
                    // box is not counted twice.
                    WaitFor(() => Application.OpenForms.Count == 0);
                }
            });
            // A background thread cannot keep the test process alive if it gets stuck.
            closer.IsBackground = true;
            closer.Start();

            WorkflowRuntime runtime = new WorkflowRuntime();
            WorkflowInstance instance = runtime.CreateWorkflow(typeof(wfTest.Workflow1));
            instance.Start();
            started = true;
            // Entering stateActivity1 runs its initialization, which is expected to show exactly
            // one box.
            new StateMachineWorkflowInstance(runtime, instance.InstanceId).SetState("stateActivity1");
            // done is set only after SetState returns, so by then the closer has already handled
            // any box that was shown.
            done = true;
            closer.Join();

            // Exactly one box is expected, and it must have appeared after Start returned.
            Assert.Equal(new[] { true }, shownAfterStart);
        }
    }
}
