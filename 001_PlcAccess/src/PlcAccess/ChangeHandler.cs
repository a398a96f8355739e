/*
 * Synchronous callback receiving a sender and a ContextBase argument.
 */
namespace PlcAccess
{
    internal delegate void ChangeHandler(object sender, ContextBase e);
}
