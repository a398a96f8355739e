/*
 * ServiceLocator, moved out of SyleTix.Advanced.Com.cs.
 */
internal sealed class ServiceLocator
{
	/// <summary>
	/// Created once when the type initializes and then shared by all callers.
	/// </summary>
	private static readonly ArgumentTag defaultService = new ServiceImplementation();

	public static ArgumentTag GetDefaultService()
	{
		return defaultService;
	}
}
