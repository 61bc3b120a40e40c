/*
 * Exercises the static MessageBox registry and the routing done by SendMessage. Each test
 * subscribes handlers to the static MessageBox and EventEngine events, acts, then unsubscribes in
 * a finally block so that later tests in the process see no leftover handlers. Boxes the tests
 * register are removed the same way, because the registry outlives any single test.
 * SAOTServiceTests checks that DoWork hands its variable arguments to the delegate as a single
 * array.
 */
using System;
using System.Collections.Generic;
using Thoughtworks.SAOT.Object;
using Thoughtworks.SAOT.Sender;
using Xunit;

namespace Thoughtworks.SAOT.Tests
{
    /// <summary>
    /// MessageBox and EventEngine are static, so these tests run one at a time.
    /// </summary>
    [Collection("static events")]
    public class MessageBoxTests
    {
        [Fact]
        public void RegistryAddsFindsRejectsAndRemoves()
        {
            // The registry is keyed by FunctionCode, and this same code is reused below to check
            // that a duplicate is refused.
            MessageBox box = new MessageBox() { FunctionCode = "registry", Name = "Registry" };
            MessageBox.AddMessageBox(box);
            try
            {
                Assert.Same(box, MessageBox.GetMessageBoxByFunctionCode("registry"));
                // Each of these three calls is expected to throw ArgumentNullException: a missing
                // FunctionCode, a missing Name, and a FunctionCode that is already registered
                // (even with a different Name) all share that one exception type.
                Assert.Throws<ArgumentNullException>(() => MessageBox.AddMessageBox(new MessageBox() { Name = "No code" }));
                Assert.Throws<ArgumentNullException>(() => MessageBox.AddMessageBox(new MessageBox() { FunctionCode = "no name" }));
                Assert.Throws<ArgumentNullException>(() => MessageBox.AddMessageBox(new MessageBox() { FunctionCode = "registry", Name = "Again" }));
                // An unregistered code is expected to give null, not an exception.
                Assert.Null(MessageBox.GetMessageBoxByFunctionCode("unknown"));
            }
            finally
            {
                // Removal sits in finally so that a failed assertion cannot leave "registry"
                // registered for the rest of the process.
                MessageBox.RemoveMessageBoxByFunction("registry");
            }
            // After removal, a lookup by the same code returns null again.
            Assert.Null(MessageBox.GetMessageBoxByFunctionCode("registry"));
        }

        [Fact]
        public void SendMessageStampsAndRoutesByFlags()
        {
            // Each handler records its event's name, so the assertion checks both which events
            // fired and in what order.
            List<string> raised = new List<string>();
            EventHandler<Message> saving = (sender, message) => raised.Add("save");
            EventHandler<Message> mailing = (sender, message) => raised.Add("mail");
            EventHandler<Message> sending = (sender, message) => raised.Add("message");
            EventEngine.DataSaving += saving;
            EventEngine.EmailSending += mailing;
            EventEngine.MessageSending += sending;
            try
            {
                Message sent = new Message();
                // This box is never added to the registry, so SendMessage is expected to work on
                // an unregistered instance.
                new MessageBox() { FunctionCode = "sending", DatabaseEnable = true, EmailEnable = true, MessageEnable = true }.SendMessage(sent);
                // With all three flags set, the expected order is database, then email, then
                // message.
                Assert.Equal(new[] { "save", "mail", "message" }, raised);
                // The caller's own Message object is expected to come back stamped with the box's
                // FunctionCode and a creation time.
                Assert.Equal("sending", sent.FunctionCode);
                Assert.NotEqual(DateTime.MinValue, sent.Createtime);

                raised.Clear();
                // Only EmailEnable is set here, and the other two flags default to false, so only
                // the mail event should fire.
                new MessageBox() { FunctionCode = "sending", EmailEnable = true }.SendMessage(new Message());
                Assert.Equal(new[] { "mail" }, raised);
            }
            finally
            {
                EventEngine.DataSaving -= saving;
                EventEngine.EmailSending -= mailing;
                EventEngine.MessageSending -= sending;
            }
        }

        [Fact]
        public void BeforeMessageCancelsAndAfterMessageFollowsDelivery()
        {
            List<string> raised = new List<string>();
            // The hook lambda captures cancel, so setting it to false further down changes the
            // hook's answer without resubscribing.
            bool cancel = true;
            MessageBox.MessageHandle before = arg => arg.IsCanceled = cancel;
            MessageBox.MessageHandle after = arg => raised.Add("after");
            // This DataSaving subscriber throws, to check that a failing handler neither escapes
            // SendMessage nor stops the message event.
            EventHandler<Message> throwing = (sender, message) => { throw new InvalidOperationException("subscriber fails"); };
            EventHandler<Message> sending = (sender, message) => raised.Add("message");
            MessageBox.BeforeMessage += before;
            MessageBox.AfterMessage += after;
            EventEngine.DataSaving += throwing;
            EventEngine.MessageSending += sending;
            try
            {
                MessageBox box = new MessageBox() { FunctionCode = "hooks", DatabaseEnable = true, MessageEnable = true };
                box.SendMessage(new Message());
                // When BeforeMessage sets IsCanceled, neither the message event nor AfterMessage
                // is expected to run.
                Assert.Empty(raised);

                cancel = false;
                box.SendMessage(new Message());
                // The throwing DataSaving handler adds nothing to raised, so the list shows
                // delivery followed by AfterMessage.
                Assert.Equal(new[] { "message", "after" }, raised);
            }
            finally
            {
                MessageBox.BeforeMessage -= before;
                MessageBox.AfterMessage -= after;
                EventEngine.DataSaving -= throwing;
                EventEngine.MessageSending -= sending;
            }
        }

        [Fact]
        public void LoadingAndSavingRaiseTheirEvents()
        {
            // The loading handler fills the list it is handed, and the test expects boxes added
            // there to become findable by FunctionCode.
            MessageBox.MesageBoxPersistence loading = boxes => boxes.Add(new MessageBox() { FunctionCode = "loaded", Name = "Loaded" });
            List<MessageBox> saved = null;
            // The saving handler keeps the list it is passed, so the assertion can check that the
            // list holds the loaded box.
            MessageBox.MesageBoxPersistence saving = boxes => saved = boxes;
            MessageBox.LoadingEvent += loading;
            MessageBox.SavingEvent += saving;
            try
            {
                MessageBox.LoadingMessageBoxes();
                MessageBox loaded = MessageBox.GetMessageBoxByFunctionCode("loaded");
                Assert.NotNull(loaded);

                MessageBox.SavingMessageBoxes();
                Assert.Contains(loaded, saved);
            }
            finally
            {
                MessageBox.LoadingEvent -= loading;
                MessageBox.SavingEvent -= saving;
                // Loading registered "loaded", so it is removed here to keep later tests from
                // finding it.
                MessageBox.RemoveMessageBoxByFunction("loaded");
            }
        }
    }

    public class SAOTServiceTests
    {
        [Fact]
        public void DoWorkHandsTheArgumentsAsOneArray()
        {
            SAOTService service = new SAOTService();
            // The two values 1 and "two" arrive as one object array of length 2, and DoWork
            // returns what the delegate returns.
            Assert.Equal(2, service.DoWork<int>(args => args.Length, 1, "two"));
            // With no extra arguments, the delegate receives an empty array rather than null.
            Assert.Empty(service.DoWork<object[]>(args => args));
        }
    }
}
