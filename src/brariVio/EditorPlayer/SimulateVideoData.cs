/*
 * Holds one simulated video's ids, url, stream strings and duration, together with a start
 * position that is kept within that duration. Clone returns a shallow MemberwiseClone copy.
 */
using System.Text;

using UnityEngine;
using ValleTra;

namespace brariVio.EditorPlayer {
	public class SimulateVideoData {
		public string albumId = string.Empty;
		public string tvId = string.Empty;
		public string url = string.Empty;
		public string audioStream;
		public string videoStream;
		public string onStreamSelected;
		public long totalDuration = 60 * 1000;

		private long mCurStartPosition;
		/// <summary>
		/// Gets or sets the current start position.
		/// </summary>
		/// <value>The current position.</value>
		public long CurStartPosition {
			get {
				return mCurStartPosition;
			}
			// Values of zero or less become 0, and values at or past totalDuration become
			// totalDuration - 5000; with the default 60000, setting 70000 stores 55000. The clamp
			// uses totalDuration as it is at the moment of assignment.
			set {
				long tmpPosition = value;
				if (tmpPosition <= 0) {
					tmpPosition = 0;
				}

				if (tmpPosition >= totalDuration) {
					tmpPosition = totalDuration - 5000;
				}
				mCurStartPosition = tmpPosition;
			}
		}

		public object Clone () {
			return this.MemberwiseClone ();
		}

		public override string ToString () {
			StringBuilder sb = new StringBuilder ();
			sb.AppendFormat ("albumId={0},tvId={1},totalDuration={2}", albumId, tvId, totalDuration);
			return sb.ToString ();
		}
	}
}
