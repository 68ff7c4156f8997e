/*
 * The native document context: its preferences, identifier, text-field selection and embedded
 * action queue, and the monitor repeaters through which the native side reaches the managed
 * Context's events. A repeater keeps a handle to the managed Context it reports to.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal unsafe partial struct Context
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
            ContextData.Of(context.Unwrap()).mAppointmentMonitors.Add((IntPtr)raw);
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
            ContextData.Of(context.Unwrap()).mContextMonitors.Add((IntPtr)raw);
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
            ContextData.Of(context.Unwrap()).mPlaceMonitors.Add((IntPtr)raw);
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
            ContextData.Of(context.Unwrap()).mWishMonitors.Add((IntPtr)raw);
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
internal unsafe struct LifeBalancePrefs
{
    public enum FieldType
    {
        kNoField = 0,
        kDescriptionField = 1,
        kNotesField = 2
    }

    /// <summary>The length of the trial that starts when a document is created.</summary>
    internal static readonly TimeSpan kTrialPeriod = TimeSpan.FromDays(30);

    private static readonly Random sRandom = new Random();

    /// <summary>A random 64-bit number, as new context identifiers are made of.</summary>
    internal static ulong getRandomNumber(LifeBalancePrefs* prefs)
    {
        byte[] bytes = new byte[8];
        lock (sRandom)
        {
            sRandom.NextBytes(bytes);
        }
        return BitConverter.ToUInt64(bytes, 0);
    }

    /// <summary>
    /// The major features (new tasks, exchange files, the to-do order) are on while the document
    /// is in its trial, counted from its creation time; a creation time after now is past it.
    /// </summary>
    internal static bool majorFeaturesAreEnabled(Context* context)
    {
        DateTime created = ContextData.Of(context).mCreationTime;
        return created <= DateTime.UtcNow && DateTime.UtcNow < created + kTrialPeriod;
    }

    /// <summary>Clears the selection, telling the wrappers what was deselected.</summary>
    internal static void deselect(Context* context)
    {
        ContextData.Of(context).Deselect();
    }

    /// <summary>True when a sync left other versions of some place to choose from.</summary>
    internal static bool hasPlaceAnnotations(Context* context)
    {
        ContextData data = ContextData.Of(context);
        foreach (IntPtr place in data.mPlaces)
        {
            if (data.HasAnnotations(place))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Gives the context a new random identifier.</summary>
    internal static void generateNewContextID(Context* context)
    {
        context->mContextID = getRandomNumber((LifeBalancePrefs*)context);
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>A new, empty desktop context with a new identifier and its undo queue.</summary>
    internal static Context* desktop_context_construct()
    {
        Context* context = (Context*)NativeHeap.New((uint)sizeof(Context));
        LBWindowsPlatform.String.Assign(&context->mData, new ContextData(context));
        context->mRebalanceWeight = 0.5;
        context->mSelectedField = LifeBalancePrefs.FieldType.kNoField;
        Module1.ActionQueueConstruct(&context->mActionQueue, 100);
        LifeBalancePrefs.generateNewContextID(context);
        return context;
    }
}
