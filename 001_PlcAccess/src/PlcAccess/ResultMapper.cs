/*
 * Merges block read results back into an IBlockSource. The PlcTag2 overload reads each tag, passes
 * areas, start bytes and failures to the source status, and builds one value, either by joining
 * array chunks or by taking the first successful scalar. The PlcVariable2 overload only passes
 * statuses and types. TryReadValue and TryInvoke turn a SystemException into an out error instead
 * of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PlcAccess
{
	/// <summary>
	/// internal helper
	/// </summary>
	static class ResultMapper {

		public static void ApplyStatuses(IBlockSource source, System.Collections.Generic.IEnumerable<PlcTag2> tags) {
			System.Array chunk, target;
			PlcStatus status;
			
			object value;
			WelveTia.Advanced.PlcType type = source.__n416a0e59990e968403b6f2ea();
			status = source.Status;
			status.Q(WelveTia.Advanced.PlcStatusCode.NoError);
			value = source.__n6ea632de01adf42b298c9b94();
			target = value as System.Array;
			int offset = 0;
			foreach (PlcTag2 tag in tags) {
				if (!tag.GetDbNumber()) {
					status.Q(tag.GetArea());
				}
				status.Q(tag.GetStartByte());
				object raw;
				int count;
				object result;
				System.Exception error;
				// A failed read does not stop the loop, so later tags still contribute to the
				// status and the value.
				if (!ResultMapper.TryReadValue(tag, out result, out error)) {
					status.Q(WelveTia.Advanced.PlcStatusCode.General);
					status.Q(error);
				} else {
					raw = result;
					chunk = raw as System.Array;
					// In the array case, target is allocated once with type.Length when it is
					// empty. Each tag's chunk is then copied at a running offset, clipped to the
					// room left; for example, a length of 10 with chunks of 4 copies 4, then 4,
					// then 2.
					if (type.IsArray) {
						if (target == null || target.Length == 0) {
							target = (System.Array)System.Activator.CreateInstance(type.FrameworkType, new object[]{type.Length});
							value = target;
						}
						if (chunk != null) {
							count = System.Math.Min(target.Length - offset, chunk.Length);
							System.Array.Copy(chunk, 0, target, offset, count);
							offset += count;
						}
					} else {
						// In the scalar case, the first successfully read tag decides the value
						// and ends the loop; an empty array leaves the value unchanged, and any
						// other array gives its first element.
						if (chunk == null) {
							value = raw;
							break;
						}
						if (chunk.Length == 0) {
							break;
						}
						value = chunk.GetValue(0);
						break;
					}
				}
			}
			source.__n416a0e59990e968403b6f2ea(value);
		}
		public static void ApplyStatuses(IBlockSource source, System.Collections.Generic.IEnumerable<PlcVariable2> variables) {
			source.__n416a0e59990e968403b6f2ea();
			PlcStatus status = source.Status;
			status.Q(WelveTia.Advanced.PlcStatusCode.NoError);
			foreach (PlcVariable2 variable in variables) {
				if (!variable.IsSuccess()) {
					status.Q(variable.GetStatus2());
				}
				status.Q(variable.GetPlcType());
			}
		}

		/// <summary> Provides a safe way to retrieve the value of the S7 tag </summary>
		/// <param name="tag">Target for the operation.</param>
		/// <param name="result">As the result set by the source.</param>
		/// <param name="error">The error that occured during the operation, if any.</param>
		internal static bool TryReadValue(PlcTag2 tag, out object result, out System.Exception error) {
			result = null;
			error = null;
			try {
				result = tag.ReadValue();
				return true;
			} catch (System.SystemException exception) {
				error = exception;
			}
			return false;
		}

		internal static bool TryInvoke<TRaw, TResult>(TRaw raw, System.Func<TRaw, TResult> map, out TResult result, out Exception error) {
			result = default(TResult);
			error = null;
			try {
				result = map(raw);
				return true;
			} catch (SystemException exception) {
				error = exception;
			}
			return false;
		}
	}
}
