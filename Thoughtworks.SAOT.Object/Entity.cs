/*
 * Holds WCF data contracts for a message and its event arguments. Message keeps only its get/set
 * fields and derives from EventArgs, so it can cross a service boundary and also be raised as
 * event data. MessageArg wraps a Message with a cancel flag for handlers.
 */
using System;
using System.Runtime.Serialization;


namespace Thoughtworks.SAOT.Object
{
    /// <summary>
    /// DataContractSerializer writes only members marked DataMember, so the properties below form
    /// the wire shape and the backing fields themselves are not marked.
    /// </summary>
    [DataContract]
    public class Message : EventArgs
    {
        private string title;
        [DataMember]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string content;
        [DataMember]
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private string context;
        [DataMember]
        public string Context
        {
            get { return context; }
            set { context = value; }
        }

        /// <summary>
        /// An unset DateTime stays at DateTime.MinValue rather than null, so a missing time is
        /// serialized as that value.
        /// </summary>
        private DateTime createtime;
        [DataMember]
        public DateTime Createtime
        {
            get { return createtime; }
            set { createtime = value; }
        }
        private string primaryID;

        [DataMember]
        public string PrimaryID
        {
            get { return primaryID; }
            set { primaryID = value; }
        }
        private string sender;
        [DataMember]
        public string Sender
        {
            get { return sender; }
            set { sender = value; }
        }
        private string to;
        [DataMember]
        public string To
        {
            get { return to;}
            set {to = value;}
        }
        private string cc;
        [DataMember]
        public string CC
        {
            get { return cc; }
            set { cc = value; }
        }
        private DateTime expiredTime;
        [DataMember]
        public DateTime ExpiredTime
        {
            get { return expiredTime; }
            set { expiredTime = value; }
        }
        private string attachment;
        [DataMember]
        public string Attachment
        {
            get { return attachment; }
            set { attachment = value; }
        }
        private string functionCode;
        [DataMember]
        public string FunctionCode
        {
            get { return functionCode; }
            set { functionCode = value; }
        }
		
    }
	/// <summary>
	/// MessageArg carries no DataContract or DataMember attributes, so its shape is not declared
	/// for serialization the way Message's is.
	/// </summary>
	public class MessageArg : EventArgs
	{
		private Message message;
		public Message MyMessage
		{
			get { return message; }
			set { message = value; }
		}
        /// <summary>
        /// Starts false; setting it only stores the flag, and any effect is left to whatever reads
        /// the args afterward.
        /// </summary>
        private bool isCanceled;
        public bool IsCanceled
        {
            get { return isCanceled; }
            set { isCanceled = value; }
        }


	}
}
