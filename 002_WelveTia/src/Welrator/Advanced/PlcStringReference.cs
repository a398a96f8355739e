/*
 * Hands its descriptor and error status unchanged to ComponentBase.
 */
namespace Welrator.Advanced;

internal sealed class PlcStringReference : ComponentBase {
	public PlcStringReference(IDescriptor descriptor,ErrorStatus status) : base(descriptor,status) {
	}
}
