/*
 * The native document context: its preferences, identifier, text-field selection and embedded
 * action queue, and the monitor repeaters through which the native side reaches the managed
 * Context's events. A repeater keeps a handle to the managed Context it reports to.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public unsafe struct Context
{
    internal LBWindowsPlatform.String mData;
    internal double mRebalanceWeight;
    internal ulong mContextID;
    internal LifeBalancePrefs.FieldType mSelectedField;
    internal int mSelectedFieldStart;
    internal int mSelectedFieldLength;
    internal ActionQueue mActionQueue;

    /// <summary>Reports appointment changes to the managed Context.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct AppointmentMonitorRepeater
    {
        internal LBWindowsPlatform.String mContext;

        internal static AppointmentMonitorRepeater* CtorRaw(AppointmentMonitorRepeater* raw, RenreVo.Context context)
        {
            LBWindowsPlatform.String.Assign(&raw->mContext, context);
            return raw;
        }
    }

    /// <summary>Reports selection and preference changes to the managed Context.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct ContextMonitorRepeater
    {
        internal LBWindowsPlatform.String mContext;

        internal static ContextMonitorRepeater* CtorRaw(ContextMonitorRepeater* raw, RenreVo.Context context)
        {
            LBWindowsPlatform.String.Assign(&raw->mContext, context);
            return raw;
        }
    }

    /// <summary>Reports place changes to the managed Context.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct PlaceMonitorRepeater
    {
        internal LBWindowsPlatform.String mContext;

        internal static PlaceMonitorRepeater* CtorRaw(PlaceMonitorRepeater* raw, RenreVo.Context context)
        {
            LBWindowsPlatform.String.Assign(&raw->mContext, context);
            return raw;
        }
    }

    /// <summary>Reports wish changes to the managed Context.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct WishMonitorRepeater
    {
        internal LBWindowsPlatform.String mContext;

        internal static WishMonitorRepeater* CtorRaw(WishMonitorRepeater* raw, RenreVo.Context context)
        {
            LBWindowsPlatform.String.Assign(&raw->mContext, context);
            return raw;
        }
    }

    /// <summary>Reports each change of the action queue's serial number to the managed Context.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct ActionQueueMonitorRepeater
    {
        internal LBWindowsPlatform.String mContext;

        internal static ActionQueueMonitorRepeater* CtorRaw(ActionQueueMonitorRepeater* raw, RenreVo.Context context)
        {
            LBWindowsPlatform.String.Assign(&raw->mContext, context);
            Module1.ActionQueueAddMonitor(&context.Unwrap()->mActionQueue, (IntPtr)raw);
            return raw;
        }

        internal static void ChangedSerialNumber(ActionQueueMonitorRepeater* repeater)
        {
            ((RenreVo.Context)LBWindowsPlatform.String.Target(&repeater->mContext)).broadcast_OnChangedActionQueueSerialNumber();
        }
    }
}

/// <summary>
/// The context seen as the document's preferences.
/// </summary>
public unsafe struct LifeBalancePrefs
{
    public enum FieldType
    {
        kNoField = 0,
        kDescriptionField = 1,
        kNotesField = 2
    }

    internal static ulong getRandomNumber(LifeBalancePrefs* prefs)
    {
        throw new NotImplementedException("LifeBalancePrefs.getRandomNumber");
    }

    internal static bool majorFeaturesAreEnabled(Context* context)
    {
        throw new NotImplementedException("LifeBalancePrefs.majorFeaturesAreEnabled");
    }

    internal static void deselect(Context* context)
    {
        throw new NotImplementedException("LifeBalancePrefs.deselect");
    }

    internal static bool hasPlaceAnnotations(Context* context)
    {
        throw new NotImplementedException("LifeBalancePrefs.hasPlaceAnnotations");
    }

    internal static void generateNewContextID(Context* context)
    {
        throw new NotImplementedException("LifeBalancePrefs.generateNewContextID");
    }
}
