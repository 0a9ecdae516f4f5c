/*
 * Exposes a Java factory whose single parameterless method returns an IAgentStateListener.
 */
using Android.Runtime;

namespace Prisatix.Xamarin.Binding.Android
{
	/// <summary>
	/// <para>Factory that creates a new AgentStateListener</para>
	/// </summary>
	/// <java-name>com/prisatix/android/agent/AgentStateListenerFactory</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/agent/AgentStateListenerFactory", "", "Prisatix.Xamarin.Binding.Android.IAgentStateListenerFactoryInvoker")]
	public partial interface IAgentStateListenerFactory : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// The Java return type AgentStateListener maps to the managed IAgentStateListener
		/// interface, so the result is used through that interface.
		/// </summary>
		[global::Android.Runtime.Register("generateAgentStateListener", "()Lcom/prisatix/android/agent/AgentStateListener;", "GetGenerateAgentStateListenerHandler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerFactoryInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Prisatix.Xamarin.Binding.Android.IAgentStateListener GenerateAgentStateListener();
	}
}
