/*
 * Holds the settings for one sync: two separate sync actions, a document name and an encoding
 * number. Each setting is a plain field behind a get/set property with no checks, so any value is
 * accepted, including null for Document or an int that matches no encoding. A new instance starts
 * with both actions set to Synchronize, no document and the Palm default encoding.
 */
using Raltenex.Palm;

namespace RenreVo {
	public class LBHotSyncSettings {
		public enum SyncAction {
			Synchronize							= 0,
			DesktopOverwritesHandheld			= 1,
			HandheldOverwritesDesktop			= 2,
			DoNothing							= 3
		}

		/// <summary>
		/// Kept apart from mTempAction so that each can be set alone; the constructor gives both
		/// the same start value.
		/// </summary>
		private SyncAction mPermAction;
		private SyncAction mTempAction;

		private string mDocument;
		private int mEncoding;

		public LBHotSyncSettings() {
			mPermAction = SyncAction.Synchronize;
			mTempAction = SyncAction.Synchronize;
			mDocument = null;
			// Default.Palm is -2, so a new instance holds a negative sentinel here rather than a
			// value from TextEncoding's uint properties.
			mEncoding = (int)TextEncoding.Default.Palm;
		}

		public SyncAction PermAction {
			get {
				return mPermAction;
			}
			set {
				mPermAction = value;
			}
		}

		public SyncAction TempAction {
			get {
				return mTempAction;
			}
			set {
				mTempAction = value;
			}
		}

		public string Document {
			get {
				return mDocument;
			}
			set {
				mDocument = value;
			}
		}

		public int Encoding {
			get {
				return mEncoding;
			}
			set {
				mEncoding = value;
			}
		}
	};
}
