// Stand-in for what the Windows build's interop generator (CsWinRT) writes into the app: the two
// attributes LiveGraphPage.2 carries and the type it names. They mean nothing off Windows.
namespace WinRT
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	internal sealed class WinRTRuntimeClassNameAttribute(string runtimeClassName) : Attribute
	{
		public string RuntimeClassName { get; } = runtimeClassName;
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
	internal sealed class WinRTExposedTypeAttribute(Type winrtExposedTypeDetails) : Attribute
	{
		public Type WinRTExposedTypeDetails { get; } = winrtExposedTypeDetails;
	}
}

namespace WinRT.JalmeRioVtableClasses
{
	internal sealed class JalmeRio_ViewModels_TorqueDataViewModelWinRTTypeDetails
	{
	}
}
