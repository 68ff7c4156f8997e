/*
 * Gathers the engine's shared declarations: notification delegates for wishes, places,
 * appointments, the action queue and the cursor, and enums for record existence, appointment edit
 * choices and bullet shape. It also holds a Palm user struct that exposes its ID, the handheld
 * sync settings with their defaults, and the phone document and enumerator interfaces. The
 * Changing and Changed existence handlers share one signature that carries both the old and the
 * new RecordExistence.
 */
using System;
using std;
using System.Text;
using System.Runtime.InteropServices;
using BootCppLib;
using CppBase;
using RenreVo.Platform.iPhone;

using static Raltenex.Diagnostics.DebugViewer.Debug;

namespace RenreVo
{
	/// <summary>
	/// Wish-level handlers receive only the affected Wish, so the new value is not passed and must
	/// be read from the wish.
	/// </summary>
	public delegate void ChangedWishCreditsHandler( Wish wish );
	/// <summary>
	/// Takes no arguments, so the new serial number is not passed along.
	/// </summary>
	public delegate void ChangedActionQueueSerialNumberHandler();
	public delegate void ChangedDesiredCreditsHandler();
	public delegate void ChangedWishDoneHandler( Wish wish );
	public delegate void ChangedWishEffortHandler( Wish wish );
	public delegate void ChangedWishGraphicAliasHandler( Wish wish );
	public delegate void ChangedWishHueHandler( Wish wish );
	public delegate void ChangedWishImportanceHandler( Wish wish );
	public delegate void ChangedWishIsStagedHandler( Wish wish );
	public delegate void ChangedWishLastDoneHandler( Wish wish );
	public delegate void ChangedWishLeadTimeHandler( Wish wish );
	public delegate void ChangedWishNameHandler( Wish wish );
	public delegate void ChangedWishNotesHandler( Wish wish );
	public delegate void ChangedWishPeriodHandler( Wish wish );
	public delegate void ChangedWishPlaceHandler( Wish wish );
	public delegate void ChangedWishScheduleHandler( Wish wish );
	/// <summary>
	/// Receiving both old and new existence lets a listener tell, for example, Exists to Archived
	/// apart from Exists to Deleted.
	/// </summary>
	public delegate void ChangedWishSectionExistenceHandler( Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence );
	public delegate void ChangingWishSectionExistenceHandler( Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence );
	public delegate void DeletingAppointmentHandler( Appointment appt );
	public delegate void CreatedAppointmentHandler( Appointment appt );
	public delegate void DeletedAppointmentHandler( Appointment appt );
	public delegate void AppointmentDurationChangedHandler( Appointment appt );
	public delegate void AppointmentNotesChangedHandler( Appointment appt );
	public delegate void AppointmentScheduleChangedHandler( Appointment appt );
	public delegate void AppointmentScheduleChangingHandler( Appointment appt );
	public delegate void AppointmentStartTimeChangedHandler( Appointment appt );
	/// <summary>
	/// Values run from Exists = 0 to IsAnnotation = 4 in declaration order, so reordering them
	/// changes the integer that each name maps to.
	/// </summary>
	public enum RecordExistence : int
	{
			Exists,
			Deleted,
			Archived,
			DoesNotExist,
			IsAnnotation,
			Yes = Exists,
			Normal = Exists,
			Buffered = DoesNotExist,
	}
	public delegate void CursorChangedHandler();
	public delegate void PurgedWishesHandler();
	/// <summary>
	/// NeedToAskUser is 0, so a default-initialized value of this type equals NeedToAskUser rather
	/// than any of the concrete choices.
	/// </summary>
	public enum AppointmentModification : int
	{
			NeedToAskUser,
			ModifyExisting,
			CreateException,
			Split,
			NoModification = NeedToAskUser,
			None = NeedToAskUser,
			AllOccurrences = ModifyExisting,
			ChangeAllAfter = ModifyExisting,
			SingleException = CreateException,
			ChangeOne = CreateException,
	}
	/// <summary>
	/// Passes both the place being removed and its replacement; DeletedPlaceHandler has the same
	/// shape.
	/// </summary>
	public delegate void DeletingPlaceHandler( Place oldPlace, Place replacement );
	public delegate void MovedWishSectionHandler( Wish sectionHead );
	public delegate void SelectedWishHandler( Wish wish );
	public delegate void DeselectedWishHandler( Wish wish );
	public delegate void CreatedPlaceHandler( Place newPlace );
	public delegate void DeletedPlaceHandler( Place oldPlace, Place replacement );
	public delegate void RenamedPlaceHandler( Place place );
	/// <summary>
	/// The proposed name is passed separately from the place itself.
	/// </summary>
	public delegate void RenamingPlaceHandler( Place place, string newName );
	public delegate void RenamingWishHandler( Wish wish, string newName );
	public delegate void DeselectedPlaceHandler( Place place );
	public delegate void SelectedPlaceHandler( Place place );
	public delegate void ImportedWishesHandler();
	/// <summary>
	/// Carries apptTime alongside the appointment, so the handler learns which time was involved,
	/// not only which appointment.
	/// </summary>
	public delegate void DeselectedAppointmentHandler( Appointment appt, DateTime apptTime );
	/// <summary>
	/// isReplica is marshalled as one byte (U1), like the engine's other bool returns.
	/// </summary>
	public delegate void SelectedAppointmentHandler( Appointment appt, DateTime apptTime, [MarshalAs( UnmanagedType.U1 )] bool isReplica );
	/// <summary>
	/// Round is 0, so a default-initialized BulletType is Round.
	/// </summary>
	public enum BulletType : int
	{
			Round,
			Expanded,
			Collapsed,
	}
	public delegate void ChangedIncludedPlacesHandler( Place place );
	public delegate void ChangedPlaceHoursHandler( Place place );
	public delegate void ChangedPlaceNotesHandler( Place place );
}
namespace Raltenex.Palm
{
	public partial struct User
	{
		/// <summary>
		/// Both ID and PalmID return mPalmUserID, while ToString returns Name, so a User shown as
		/// text displays its name.
		/// </summary>
		public uint ID
		{
			get
			{
				return mPalmUserID;
			}
		}
		
		public override string ToString()
		{
			return Name;
		}
		
		public uint PalmID() { return mPalmUserID; }
		
		public static short Count {
			get {
				return User_GetCount();
			}
		}
		
		private uint mPalmUserID;
	}
}
namespace RenreVo
{
	/// <summary>
	/// Holds sync choices as plain fields, and no setter checks its value, so any int is accepted
	/// for Encoding and SnapshotsToKeep, including negative ones.
	/// </summary>
	public partial class LBHotSyncSettings
	{
		/// <summary>
		/// Document starts as null, so readers of that property must expect null until a document
		/// is assigned.
		/// </summary>
		public LBHotSyncSettings()
		{
			mPermAction = SyncAction.Synchronize;
			mTempAction = SyncAction.Synchronize;
			mDocument = null;
			mEncoding = -2;
			mSaveSnapshots = true;
			mSnapshotsToKeep = 10;
		}
		
		/// <summary>
		/// Synchronize is 0, so a zero-initialized SyncAction also means Synchronize.
		/// </summary>
		public enum SyncAction : int
		{
			Synchronize,
			DesktopOverwritesHandheld,
			HandheldOverwritesDesktop,
			DoNothing,
			SyncFiles = Synchronize,
			DesktopOverwrites = DesktopOverwritesHandheld,
			HandheldOverwrites = HandheldOverwritesDesktop,
			PERFORM_NO_SYNC = DoNothing
		};
		
		/// <summary>
		/// PermAction and TempAction are separate fields, so setting one never changes the other.
		/// </summary>
		public SyncAction PermAction
		{
			get { return mPermAction; }
			set { mPermAction = value; }
		}
		
		public SyncAction TempAction
		{
			get { return mTempAction; }
			set { mTempAction = value; }
		}
		
		public string Document
		{
			get { return mDocument; }
			set { mDocument = value; }
		}
		
		public int Encoding
		{
			get { return mEncoding; }
			set { mEncoding = value; }
		}
		
		/// <summary>
		/// The U1 attributes marshal the bool as one byte in both directions.
		/// </summary>
		public bool SaveSnapshots
		{
			[return: MarshalAs( UnmanagedType.U1 )]
			get { return mSaveSnapshots; }
			[param: MarshalAs( UnmanagedType.U1 )]
			set { mSaveSnapshots = value; }
		}
		
		/// <summary>
		/// This count is independent of SaveSnapshots, so it keeps its value while snapshots are
		/// turned off.
		/// </summary>
		public int SnapshotsToKeep
		{
			get { return mSnapshotsToKeep; }
			set { mSnapshotsToKeep = value; }
		}
		
		private SyncAction mPermAction;
		private SyncAction mTempAction;
		private string mDocument;
		private int mEncoding;
		private bool mSaveSnapshots;
		private int mSnapshotsToKeep;
	}
}
namespace RenreVo.IPhone
{
	/// <summary>
	/// SyncWith and SaveTo both take a path to an SQL file, and GetContextID returns a 64-bit
	/// identifier.
	/// </summary>
	public interface Document
	{
		ulong GetContextID();
		string GetName();
		void SyncWith( string sqlPath );
		void SaveTo( string sqlPath );
	}
	/// <summary>
	/// Has no reset or count, so a caller walks it once by testing IsValid, reading GetDocument,
	/// then calling Next.
	/// </summary>
	public interface DocumentEnumerator
	{
		[return: MarshalAs( UnmanagedType.U1 )]
		bool IsValid();
		Document GetDocument();
		void Next();
	}
}
