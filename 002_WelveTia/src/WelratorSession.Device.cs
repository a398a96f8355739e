/*
 * The device calls of WelratorSession's state objects and info readers: the block size (job 20),
 * the list of data block numbers (job 21), the nine identification fields (job 22, one field per
 * reader, in the order ReadRecord sets them) and the batch of tag items.
 */
using System;

internal sealed partial class WelratorSession
{
	private sealed partial class TimeoutReadState
	{
		internal int ReadBlock(DeviceSession session)
		{
			return session.ReadBlockSize(DataTypeMapper.ToChar(this.address.GetKind()), (uint)Math.Max(0, this.address.GetNumber()), out this.result);
		}
	}

	private sealed partial class WordListState
	{
		internal int ReadWords(DeviceSession session)
		{
			return session.ReadBlockNumbers(this.words, out this.count);
		}
	}

	/// <summary>
	/// Reads all collected accessors in one ExecuteRawBatch call and then hands each container its
	/// accessors back, as MultiWriteState does for writes.
	/// </summary>
	private sealed partial class ReadBatchState
	{
		internal int ReadAll(DeviceSession session)
		{
			ErrorCode2 result = (ErrorCode2)session.ExecuteRawBatch(this.accessors.ToArray(), (uint)this.accessors.Count);
			for (int i = 0; i < this.nodes.Length; i++)
			{
				IPlcTagContainer container = (IPlcTagContainer)this.nodes[i];
				container.SetChildren(this.itemsByContainer[container]);
			}
			if ((int)result > 0)
			{
				result = ErrorCode2.Success;
			}
			return (int)result;
		}
	}

	private sealed partial class ConverterCache
	{
		internal WelratorSession.ResultReader<DateTime> ExpiresAtReader(DeviceSession session)
		{
			return session.ReadInfoTime;
		}

		internal WelratorSession.ResultReader<string> UnitReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(2, ref value);
		}

		internal WelratorSession.ResultReader<string> LabelReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(3, ref value);
		}

		internal WelratorSession.ResultReader<string> AliasReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(4, ref value);
		}

		internal WelratorSession.ResultReader<string> SourceReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(5, ref value);
		}

		internal WelratorSession.ResultReader<string> FormatReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(6, ref value);
		}

		internal WelratorSession.ResultReader<string> CommentReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(7, ref value);
		}

		internal WelratorSession.ResultReader<string> GroupReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(8, ref value);
		}

		internal WelratorSession.ResultReader<string> TooltipReader(DeviceSession session)
		{
			return (ref string value) => session.ReadInfoText(9, ref value);
		}
	}
}
