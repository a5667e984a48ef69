/*
 * Serializable exception for malformed S-record lines; it carries only a message.
 */
using System;

namespace ZenroNor {


	[Serializable]
	public class SRECParseException : Exception {
		public SRECParseException(string message) : base(message) {
		}
	}

}
