/*
 * Wraps a native checker: the constructor allocates 16 bytes of native memory, passes it with this
 * wrapper to Module.NewSanityCheckerProxy, and keeps the returned pointer for Unwrap. Stage records the latest stage
 * name for CurrentStage, and RepairProblem approves every repair unless overridden.
 */
using System.Runtime.InteropServices;

namespace RenreVo {
   public unsafe partial class SanityChecker {
      /// <summary>C type : SanityCheckerProxy*</summary>
      private SanityCheckerProxy* mChecker;
      /// <summary>C# type : string</summary>
      private string mCurrentStage;
      /// <summary>C# type : ctor</summary>
      public SanityChecker() {
         SanityCheckerProxy* memory = (SanityCheckerProxy*)Module.@new(16u);
         // Stays false only if Module.NewSanityCheckerProxy throws, so the finally block frees the memory only then;
         // on success the pointer is kept in mChecker.
         bool constructed = false;
         SanityCheckerProxy* proxy;
         try {
            if (memory != null) {
               proxy = Module.NewSanityCheckerProxy(memory, this);
               constructed = true;
            }
            else {
               // A failed allocation leaves mChecker null instead of throwing.
               proxy = null;
               constructed = true;
            }
         }
         finally {
            if (!constructed) {
               Module.delete(memory);
            }
         }
         mChecker = proxy;
      }
      /// <summary>
      /// virtual void Stage(string stage);
      /// </summary>
      public virtual void Stage(string stage) {
         mCurrentStage = stage;
      }
      /// <summary>
      /// virtual bool RepairProblem(string message);
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual bool RepairProblem(string message) {
         // Always approves; subclasses can override to refuse.
         return true;
      }
      /// <summary>C# type : string</summary>
      public string CurrentStage {
         get {
            return mCurrentStage;
         }
      }
      internal global::SanityChecker* Unwrap() {
         return (global::SanityChecker*)mChecker;
      }
      /// <summary>C# type : dtor</summary>
      public void __dtor() {
         // Suppressing finalization first means the collector will not call Finalize again after
         // this explicit call.
         System.GC.SuppressFinalize(this);
         Finalize();
      }
   }
}
