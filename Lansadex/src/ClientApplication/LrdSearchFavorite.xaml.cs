/*
 * Keeps a favorite level from 1 to 5 and shows it as five star images, with the first N filled and
 * the rest empty. A click on an image or an internal call with an int goes through
 * SetFavoriteLevel, which sets the level and images and then invokes ChangeEvent. GetFavLevel
 * reads the stored level back. Both star frames are static, so every instance shares them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalsaVia ;

namespace Days.ClientApplication
{
	public partial class LrdSearchFavorite : UserControl
	{
		/// <summary>
		/// Both frames are built once, on first use of the class, from the URIs in
		/// LrdIconResources.
		/// </summary>
		private static BitmapFrame nonfav = BitmapFrame.Create( new Uri(GalsaVia.LrdIconResources.LrdNoFavoriteStarImage ) );
		private static BitmapFrame fav = BitmapFrame.Create( new Uri(GalsaVia.LrdIconResources.LrdFavoriteStarImage) );
		public delegate void ChangeEventHandler();
		/// <summary>
		/// This is a plain public delegate field, not an event. SetFavoriteLevel invokes it at the
		/// end of every call, even when the id matched no case.
		/// </summary>
		public ChangeEventHandler ChangeEvent;
		/// <summary>
		/// This stays 0 until a call passes an id from "1" to "5".
		/// </summary>
		private int faiv_level;

		public LrdSearchFavorite()
		{
			this.InitializeComponent();
		}

		/////////////////////////////////////////////////////////////
		//お気に入り設定

		private void FavoriteClick( object sender, RoutedEventArgs e)
		{
			// Only an Image sender is handled. Any other sender returns early and leaves the event
			// unhandled.
			Image smlight = sender as Image;
			if ( smlight == null )
				return;

			// The Tag must hold a string; any other Tag type throws here.
			string	tagid   = (string)smlight.Tag;

			SetFavoriteLevel( tagid );
			
			e.Handled = true; //イベント拡散させない
		}

		internal void	SetFavoriteLevel( int id )
		{
			// The invariant culture turns 3 into "3", which matches the case labels below.
			SetFavoriteLevel( id.ToString(System.Globalization.CultureInfo.InvariantCulture) );
		}

		private void	SetFavoriteLevel( string id )
		{
			// For example, "3" sets f1 to f3 to fav, f4 and f5 to nonfav, and the level to 3. Any
			// other id leaves the level and images unchanged.
			switch( id )
			{
				case ("1"):
				{
					faiv_level = 1;
					f1.Source = fav;
					f2.Source = nonfav;
					f3.Source = nonfav;
					f4.Source = nonfav;
					f5.Source = nonfav;
				}break;
				case ("2"):
				{
					faiv_level = 2;
					f1.Source = fav;
					f2.Source = fav;
					f3.Source = nonfav;
					f4.Source = nonfav;
					f5.Source = nonfav;
				}break;
				case ("3"):
				{
					faiv_level = 3;
					f1.Source = fav;
					f2.Source = fav;
					f3.Source = fav;
					f4.Source = nonfav;
					f5.Source = nonfav;
				}break;
				case ("4"):
				{
					faiv_level = 4;
					f1.Source = fav;
					f2.Source = fav;
					f3.Source = fav;
					f4.Source = fav;
					f5.Source = nonfav;
				}break;
				case ("5"):
				{
					faiv_level = 5;
					f1.Source = fav;
					f2.Source = fav;
					f3.Source = fav;
					f4.Source = fav;
					f5.Source = fav;
				}break;
			}
			if ( ChangeEvent != null )
				ChangeEvent();
		}

		internal int GetFavLevel()
		{
			// This returns 0 if no valid level has been set yet.
			return faiv_level;
		}
	}
}
