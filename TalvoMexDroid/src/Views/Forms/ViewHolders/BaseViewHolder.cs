using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using TalvoMex.Droid.Controls;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    /// <summary>
    /// Base of the question rows: the row (item_question) has one container, llControlContainer,
    /// into which a holder puts its question control on the first bind.
    /// </summary>
    public class BaseViewHolder<T> : MvxRecyclerViewHolder
    {
        protected AssessmentControl _control;
        protected LinearLayout _llContainer;

        public BaseViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _llContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llControlContainer);
        }

        /// <summary>
        /// Called by the adapter after each bind with the row's item.
        /// </summary>
        public virtual void ConfigureViewHolder(T item)
        {
        }
    }
}
