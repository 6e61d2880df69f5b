/*
 * Wraps UnityEngine.Debug logging in methods marked Conditional on UNITY_EDITOR. Calls to them,
 * including evaluation of their arguments, are left out wherever that symbol is not defined.
 */
using UnityEngine;
using System.Diagnostics; //For ConditionalAttribute
namespace VelveZo
{
    public static class Debug
    {
        /// <summary>
        /// The symbol every method in this class is conditioned on.
        /// </summary>
        private const string condition = "UNITY_EDITOR";

        [Conditional(condition)]
        public static void Log(object message) 
		{
			UnityEngine.Debug.Log(message);
		}

		[Conditional(condition)]
		public static void LogFormat(string format, params object[] args) 
		{
			UnityEngine.Debug.LogFormat(format, args);
		}

		[Conditional(condition)]
		public static void LogWarning(object message) 
		{
			UnityEngine.Debug.LogWarning(message);
		}

		[Conditional(condition)]
		public static void LogWarningFormat(string format, params object[] args) 
		{
			UnityEngine.Debug.LogWarningFormat(format, args);
		}

		[Conditional(condition)]
		public static void LogError(object message) 
		{
			UnityEngine.Debug.LogError(message);
		}

		[Conditional(condition)]
		public static void LogErrorFormat(string format, params object[] args) 
		{
			UnityEngine.Debug.LogErrorFormat(format, args);
		}
        
        [Conditional(condition)]
		public static void Assert(bool condition, object message)
        {
            
        }
    }
}
