/*
 * Defines an exception that carries the name of the offending option alongside its message, and
 * keeps that name across serialization by writing it under the key "OptionName" in GetObjectData
 * and reading it back in the protected serialization constructor.
 */
using System;
using System.Text;

namespace NDesk.Options {
	[Serializable]
	public class OptionException : Exception {

        private string option;

        /// <summary>
        /// OptionName stays null with this constructor.
        /// </summary>
        public OptionException ()
        {
        }

        public OptionException (string message, string optionName)
            : base (message)
        {
            this.option = optionName;
        }

        public OptionException (string message, string optionName, Exception innerException)
            : base (message, innerException)
        {
            this.option = optionName;
        }
        
        /// <summary>
        /// Reads the same key GetObjectData writes; data lacking that key makes GetString throw
        /// instead of yielding a null name.
        /// </summary>
        protected OptionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
        	this.option = info.GetString ("OptionName");
        }

        public string OptionName {
            get {return this.option;}
        }

        /// <summary>
        /// The link demand requires the immediate caller to hold serialization formatter
        /// permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter=true)]
        public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The base call stores the message and inner exception before the option name is
            // added.
            base.GetObjectData (info, context);
            info.AddValue ("OptionName", option);
        }
	}
}
