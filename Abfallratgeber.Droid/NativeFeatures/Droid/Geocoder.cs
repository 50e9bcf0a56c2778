/*
 * Turns a latitude and longitude into the app's GeoAddress model by asking Android's platform
 * geocoder, which is created from the stored context on each call, for the nearest address.
 */
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Android.Content;


using LocationAddress = Android.Locations.Address;
using System;
using System.Linq;
using Abfallratgeber.Models;

namespace NativeFeatures.Droid
{
	public class Geocoder : IGeocoder
	{
		private Context _context;

		public Geocoder( Context context )
		{
			this._context = context;
		}
		
		public async Task<GeoAddress> GetAddressAsync( double latitude, double longitude )
		{
#pragma warning disable CS0618 // Typ oder Element ist veraltet
			// A new platform geocoder is built on every lookup; none is kept between calls.
			var geocoder = new Android.Locations.Geocoder( _context );
#pragma warning restore CS0618 // Typ oder Element ist veraltet
			// Asks for at most one result. Street and house number come from Thoroughfare and
			// SubThoroughfare.
			var addresses = ( await geocoder.GetFromLocationAsync( latitude, longitude, 1 ) )?.Select( item => new GeoAddress
			{
				Locality = item.Locality,
				PostalCode = item.PostalCode,
				AdminArea = item.AdminArea,
				SubAdminArea = item.SubAdminArea,
				Street = item.Thoroughfare,
				Housenumber = item.SubThoroughfare
			} ).ToList();
			
			// No match gives GeoAddress.Empty instead of null.
			if(addresses == null || addresses.Count < 1)
			{
				return GeoAddress.Empty;
			}
			
			// Only one result was requested, so the first entry is the whole answer.
			return addresses[0];
		}
	}
}
