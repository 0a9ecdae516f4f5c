/*
 * Defines callbacks named for agent state changes. The interface is bound to the Java
 * AgentStateListener type but placed in the managed Prisatix.Xamarin.Binding.Android namespace. A
 * managed implementation receives calls for agent start, session start, session discard, server
 * configuration change and a forced server id change. Every callback returns void.
 */
using Android.App;
using Android.Runtime;

namespace Prisatix.Xamarin.Binding.Android
{
	[global::Android.Runtime.Register("com/prisatix/android/agent/AgentStateListener", "", "Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker")]
	public partial interface IAgentStateListener : global::Android.Runtime.IJavaObject
	{
		/// <summary>
		/// Receives the Application plus three configuration objects, whose Java types under
		/// com/prisatix/android/agent/conf map to the managed Conf namespace.
		/// </summary>
		[Register("onAgentStarted", "(Landroid/app/Application;Lcom/prisatix/android/agent/conf/Configuration;Lcom/prisatix/android/agent/conf/ServerConfiguration;Lcom/prisatix/android/agent/conf/PrivacyRules;)V", "GetOnAgentStarted_Landroid_app_Application_Lcom_prisatix_android_agent_conf_Configuration_Lcom_prisatix_android_agent_conf_ServerConfiguration_Lcom_prisatix_android_agent_conf_PrivacyRules_Handler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnAgentStarted(global::Android.App.Application p0, global::Prisatix.Xamarin.Binding.Android.Conf.Configuration p1, global::Prisatix.Xamarin.Binding.Android.Conf.ServerConfiguration p2, global::Prisatix.Xamarin.Binding.Android.Conf.PrivacyRules p3);

		[Register("onNewSessionStarted", "(Lcom/prisatix/android/agent/data/Session;I)V", "GetOnNewSessionStarted_Lcom_prisatix_android_agent_data_Session_IHandler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnNewSessionStarted(global::Prisatix.Xamarin.Binding.Android.Data.Session p0, int p1);

		[Register("onServerConfigurationChanged", "(Lcom/prisatix/android/agent/conf/ServerConfiguration;)V", "GetOnServerConfigurationChanged_Lcom_prisatix_android_agent_conf_ServerConfiguration_Handler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnServerConfigurationChanged(global::Prisatix.Xamarin.Binding.Android.Conf.ServerConfiguration p0);

		/// <summary>
		/// Only the new id arrives, as a 32-bit int; the previous value is not passed.
		/// </summary>
		[Register("onServerIdForceChanged", "(I)V", "GetOnServerIdForceChanged_IHandler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnServerIdForceChanged(int p0);

		[Register("onSessionDiscarded", "(Lcom/prisatix/android/agent/data/Session;)V", "GetOnSessionDiscarded_Lcom_prisatix_android_agent_data_Session_Handler:Prisatix.Xamarin.Binding.Android.IAgentStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnSessionDiscarded(global::Prisatix.Xamarin.Binding.Android.Data.Session p0);
	}
}
