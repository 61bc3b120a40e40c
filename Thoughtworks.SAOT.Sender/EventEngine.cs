/*
 * Static hub that fans messages out to delivery handlers: SaveMessage, SendMail and SendMessage
 * each raise one event carrying the message, and a two-second timer raises HeartBeatEvent. The
 * events are static, so every subscriber receives every event.
 */
using System;
using System.ServiceModel;
using System.Timers;
using Thoughtworks.SAOT.Object;

namespace Thoughtworks.SAOT.Sender
{
    public class EventEngine
    {
        public static event EventHandler HeartBeatEvent;
        public static event EventHandler<Message> MessageSending;
        public static event EventHandler<Message> EmailSending;
        public static event EventHandler<Message> DataSaving;
        /// <summary>
        /// Created and started by the static constructor on first use of the class; Elapsed fires
        /// on a thread-pool thread.
        /// </summary>
        static System.Timers.Timer HeartBeatTrigger = null;
        static EventEngine()
        {
            HeartBeatTrigger = new Timer(2000);
            HeartBeatTrigger.Elapsed += new ElapsedEventHandler(HeartBeatTrigger_Elapsed);
            HeartBeatTrigger.Start();
        }

        private static void HeartBeatTrigger_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Copied to a local so an unsubscription between the null check and the call cannot
            // leave a null delegate; handlers get a null sender and null args.
            EventHandler heartBeatEvent = HeartBeatEvent;
            if (heartBeatEvent != null)
                heartBeatEvent(null, null);
        }

        public static void SendMail(Message message)
        {
            // With no subscribers the message is dropped. A throwing handler ends the multicast
            // call, so later handlers miss this message, and the exception is only written to the
            // console.
            if (EmailSending != null)
                try
                {
                    EmailSending(null, message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
        }
        public static void SendMessage(Message message)
        {
            if (MessageSending != null)
                try
                {
                    MessageSending(null, message);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

        }
        public static void SaveMessage(Message message)
        {
            if (DataSaving != null)
                try
                {
                    DataSaving(null, message);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
        }
    }
}
