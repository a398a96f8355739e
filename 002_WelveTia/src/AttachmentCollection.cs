/*
 * The attachments of a ScopeNode, created on the first GetAttachments call. Nothing reads or adds
 * to it yet, so it is a plain collection.
 */
using System.Collections.ObjectModel;

internal sealed class AttachmentCollection : Collection<object>
{
}
