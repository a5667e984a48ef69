/*
 * Serializable exception that carries only a message string.
 */
using System;
namespace ZenroNor {
	[Serializable]
	public class STException : Exception {
		public STException(string message) : base(message) {

		}
	}
}
