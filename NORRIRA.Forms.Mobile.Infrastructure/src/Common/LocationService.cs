/*
 * Requests when-in-use location permission, then a high-accuracy position fix with a ten-second
 * timeout. Denied permission, no fix or any exception yields null, with the reason written to the
 * console.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;

namespace NORRIRA.Forms.Mobile.Infrastructure.Common;

public static class LocationService
{
	public static async Task<Location?> GetCurrentLocationAsync()
	{
		try
		{
			var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
			if (status != PermissionStatus.Granted)
			{
				Console.WriteLine("Location permission denied.");
				return null;
			}

			Location? location = null;

			location = await Geolocation.Default.GetLocationAsync(new GeolocationRequest
			{
				DesiredAccuracy = GeolocationAccuracy.High,
				Timeout = TimeSpan.FromSeconds(10)
			});

			if (location != null)
			{
				Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}");
				return location;
			}
			else
			{
				Console.WriteLine("Unable to get location.");
				return null;
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine($"Error getting location: {ex.Message}");
			return null;
		}
	}
}
