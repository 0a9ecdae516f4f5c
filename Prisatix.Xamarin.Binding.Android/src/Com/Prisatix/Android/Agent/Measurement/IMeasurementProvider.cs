/*
 * Exposes the Java MeasurementProvider interface to managed code through one parameterless Measure
 * call that returns a MeasurementPoint. The Register attributes map the interface and the method
 * to their Java names and JNI signatures.
 */
using Android.Runtime;

namespace Com.Prisatix.Android.Agent.Measurement
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.prisatix.android.agent.measurement']/interface[@name='MeasurementProvider']"
	[Register("com/prisatix/android/agent/measurement/MeasurementProvider", "", "Com.Prisatix.Android.Agent.Measurement.IMeasurementProviderInvoker")]
	public partial interface IMeasurementProvider : IJavaObject
	{
		[global::Android.Runtime.Register("measure", "()Lcom/prisatix/android/agent/measurement/MeasurementPoint;", "GetMeasureHandler:Com.Prisatix.Android.Agent.Measurement.IMeasurementProviderInvoker, Prisatix.Xamarin.Binding.Android")]
		MeasurementPoint Measure();
	}
}
