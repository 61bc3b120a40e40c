/*
 * Each MessageBox is a configured sender keyed by FunctionCode and held in a static registry,
 * which outside code fills and persists through the loading and saving events. SendMessage stamps
 * the message and lets BeforeMessage handlers cancel it. It then routes the message through
 * EventEngine to the database, email and WCF handlers according to the enable flags, and reports
 * through AfterMessage or AfterMessageError. The operator events are static, so one handler sees
 * messages from every box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Thoughtworks.SAOT.Object;
using System.Runtime.Serialization;

namespace Thoughtworks.SAOT.Sender
{
    /// <summary>
    /// Define an message sender entity, which is able to define its sending conditions, 
    /// WCF enable? Database enable? and email enable? and also if the sender doesn't have a recver(lost company), 
    /// please assign a default email address
    /// 
    /// Any public method of  class and event are all used for extension
    /// </summary>
    [DataContract]
    [Serializable]
    public class MessageBox
    {
        #region Events for operator
        public delegate void MessageHandle(MessageArg e);
        public static event MessageHandle BeforeMessage;
        public static event MessageHandle AfterMessage;

        public delegate void MessageErrHandle(MessageArg e, Exception exception);
        public static event MessageErrHandle AfterMessageError;

        public delegate void MesageBoxPersistence(List<MessageBox> messageboxes);
        public static event MesageBoxPersistence LoadingEvent;
        public static event MesageBoxPersistence SavingEvent;
        #endregion

        #region Properties
        [DataMember]
        public string FunctionCode //set by Designer
        { get; set; }
        [DataMember]
        public string Name //set by user
        { get; set; }
        /// <summary>
        /// Not a DataMember, so it is left out when serialized as a data contract.
        /// </summary>
        public string Description //setted by user
        { get; set; }
        
        [DataMember]
        public bool MessageEnable //set by user
        { get; set; }
        [DataMember]
        public bool EmailEnable //set by user
        { get; set; }
        [DataMember]
        public bool DatabaseEnable //set by user
        { get; set; }

        [DataMember]
        public string DefaultEmailAddress
        { get; set; }

        /// <summary>
        /// Shared registry of all boxes; only this class can replace the list, but the loading and
        /// saving events hand the list itself to their handlers.
        /// </summary>
        public static List<MessageBox> MessageBoxes
        {
            get;
            private set;
        }
        #endregion

        #region Methods
        
        #region StaticMethod for Callbox load and get
        static MessageBox()
        {
            MessageBoxes = new List<MessageBox>();
        }
        public static MessageBox GetMessageBoxByFunctionCode(string functionCode)
        {
            try
            {
                // More than one match makes SingleOrDefault throw, which is caught, so the result
                // is null, the same as no match.
                return MessageBoxes.SingleOrDefault(item => item.FunctionCode == functionCode);
            }
            catch
            {
                return null;
            }
        }
        public static void AddMessageBox(MessageBox messageBox)
        {
            if (MessageBoxes == null)
                MessageBoxes = new List<MessageBox>();
            // FunctionCode and Name must both be non-empty, and FunctionCode must not already be
            // registered, before the box is added.
            if (String.IsNullOrEmpty(messageBox.FunctionCode))
                throw new ArgumentNullException("messageBox.FunctionCode is null");
            if (String.IsNullOrEmpty(messageBox.Name))
                throw new ArgumentNullException("messageBox.Name is null");
            if (GetMessageBoxByFunctionCode(messageBox.FunctionCode) != null)
                throw new ArgumentNullException("FunctionCode is not unique");
            // Locks on the list itself so adds and removes from different threads do not
            // interleave.
            System.Threading.Monitor.Enter(MessageBoxes);
            MessageBoxes.Add(messageBox);
            System.Threading.Monitor.Exit(MessageBoxes);
        }
        public static void RemoveMessageBoxByFunction(string functionCode)
        {
            if (MessageBoxes == null)
                return;
            System.Threading.Monitor.Enter(MessageBoxes);
            // Removes every box with that code; an unknown code removes nothing.
            MessageBoxes.RemoveAll(item => item.FunctionCode == functionCode);
            System.Threading.Monitor.Exit(MessageBoxes);
        }
        public static void LoadingMessageBoxes()
        {
            if (MessageBoxes == null)
                MessageBoxes = new List<MessageBox>();
            // Handlers receive the live list, so boxes they add to it are registered directly.
            if (LoadingEvent != null)
                LoadingEvent(MessageBoxes);
        }
        public static void SavingMessageBoxes()
        {
            if (SavingEvent != null)
                SavingEvent(MessageBoxes);
        }
        #endregion

        public void SendMessage(Message message)
        {
            // The caller's message is changed in place: it takes this box's FunctionCode and the
            // current local time.
            message.FunctionCode = FunctionCode;
            message.Createtime = DateTime.Now;
            MessageArg arg = new MessageArg()
            {
                MyMessage = message,
                IsCanceled = false
            };
            // Exceptions from BeforeMessage handlers are swallowed; a cancel set by an earlier
            // handler still holds.
            try
            {
                if (BeforeMessage != null)
                    BeforeMessage(arg);
            }
            catch
            {
            }
            // A handler that sets IsCanceled skips all delivery and AfterMessage.
            if (arg.IsCanceled)
            {
                return;
            }
            try
            {
                // Destinations run in a fixed order, database, email, then WCF, each only when its
                // flag is set; with all three off nothing is delivered but AfterMessage still
                // fires.
                if (DatabaseEnable)
                {
                    EventEngine.SaveMessage(message);                    
                }
                if (EmailEnable)
                {
                    EventEngine.SendMail(message);                    
                }
                if(MessageEnable)
                {
                    EventEngine.SendMessage(message);                    
                }
            }
            catch(Exception e)
            {
                // An exception here skips the remaining destinations and AfterMessage.
                if (AfterMessageError != null)
                    AfterMessageError(arg, e);
                return;
            }
            try
            {
                // Exceptions from AfterMessage handlers are swallowed like those of BeforeMessage.
                if (AfterMessage != null)
                    AfterMessage(arg);
            }
            catch
            {
            }
        }
        
        #endregion
        
    }
}
