/*
 * Builds a native priority list in 56 raw native bytes against the given context's native object,
 * and keeps both the managed context and the resulting pointer; Unwrap returns that pointer for
 * native calls.
 */
namespace RenreVo 
{
  public partial class PriorityList : IStorableObject
  {
      public unsafe PriorityList(Context context) 
      {
          mContext = context;
          global::PriorityList* memory = (global::PriorityList*)NativeMethods.operator_new(56u);
          global::PriorityList* list = null;
          bool constructed = false;
          try
          {
              if (memory != null)
              {
                  list = NativeMethods.priority_list_construct(memory, context.Unwrap());
              }
              // Set only after construction succeeds, so if it throws the finally block frees the
              // raw memory and the pointer is never stored.
              constructed = true;
          }
          finally
          {
              if (!constructed)
              {
                  NativeMethods.operator_delete(memory);
              }
          }
          mPriorityList = list;
      }

      internal unsafe global::PriorityList * Unwrap() 
      {
          return mPriorityList;
      }

      private Context mContext;
      
      private unsafe global::PriorityList *mPriorityList;

  }
}
