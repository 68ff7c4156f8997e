/*
 * A combo box that lists a Context's places: Anywhere first, then All Places when ShowAllPlaces is
 * set, then the places in alphabetical order without the excluded one. Setting Context fills the
 * list and rebuilds it on each create, delete or rename event, keeping the current choice where it
 * still exists. IsUpdating is true during a rebuild.
 */
using System.Windows.Forms;
using RenreVo;

namespace Life_Balance {
	public class PlacePopup : System.Windows.Forms.ComboBox {
		private System.ComponentModel.Container components = null;

		private Context mContext = null;
		private bool mUpdating = false;
		private bool mAllPlaces = false;
		private Place mExcludedPlace = null;

		public PlacePopup() {

			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches the event handlers, so the context no longer calls the disposed
				// control.
				Context = null;
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public Context Context {
			get { return mContext; }
			// Handlers come off the old context before switching, so the control never listens to
			// two contexts.
			set { if (mContext != null) {
					mContext.OnCreatedPlace -= new CreatedPlaceHandler(CreatedPlace);
					mContext.OnDeletedPlace -= new DeletedPlaceHandler(DeletedPlace);
					mContext.OnRenamedPlace -= new RenamedPlaceHandler(RenamedPlace);
				}
				mContext = value;
				if (mContext != null) {
					UpdateItems();
					mContext.OnCreatedPlace += new CreatedPlaceHandler(CreatedPlace);
					mContext.OnDeletedPlace += new DeletedPlaceHandler(DeletedPlace);
					mContext.OnRenamedPlace += new RenamedPlaceHandler(RenamedPlace);
				}
			}
		}
		public bool IsUpdating {
			get { return mUpdating; }
			set { mUpdating = value; }
		}
		public bool ShowAllPlaces {
			get { return mAllPlaces; }
			set { mAllPlaces = value;
				if (mContext != null) {
					UpdateItems();
				}
			}
		}
		public Place ExcludedPlace {
			set { mExcludedPlace = value;
				UpdateItems();
			}
		}
		
		private void UpdateItems() {
			// Read before Clear, since clearing drops the selection; it is matched again as items
			// are re-added.
			Place place = (Place) SelectedItem;

			mUpdating = true;
			Items.Clear();
			Items.Add(Place.Anywhere);
			if (mAllPlaces) {
				Items.Add(Place.AllPlaces);
				if (place == Place.AllPlaces) {
					SelectedItem = Place.AllPlaces;
				}
			}
			foreach (Place listPlace in mContext.GetAlphabeticPlaces()) {
				if (listPlace != mExcludedPlace) {
					Items.Add(listPlace);
					if (listPlace == place) {
						SelectedItem = listPlace;
					}
				}
			}
			// When the old choice is gone, for example because it is now excluded, index 0 selects
			// Anywhere.
			if (SelectedItem == null) {
				SelectedIndex = 0;
			}
			mUpdating = false;
		}
		
		private void CreatedPlace(Place place) {
			UpdateItems();
		}
		private void RenamedPlace(Place place) {
			UpdateItems();
		}
		private void DeletedPlace(Place oldPlace, Place substitute) {
			object oldItem = null;

			foreach (Place place in Items) {
				// If the deleted place was selected, the selection moves to its substitute before
				// the rebuild.
				if (place == substitute && (Place) SelectedItem == oldPlace) {
					SelectedItem = place;
				}
				if (place == oldPlace) {
					oldItem = place;
				}
			}
			if (oldItem != null) {
				UpdateItems();	// Mono reports the removed item as chosen while removing it
			}
		}
	}
}
