/*
 * Passes event names and the user identity to the UXCam SDK. Each call swallows any exception, so
 * a tracking failure never reaches the caller.
 */
using System;
using Com.UXCam;
using SeguroApp.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(SeguroApp.Droid.DependencyServices.TrackingUser))]
namespace SeguroApp.Droid.DependencyServices
{
    public class TrackingUser : ITrackingUser
    {
        public void LogEvent(string evento)
        {
            try
            {
                UXCam.LogEvent(evento);
            }
            catch (Exception ex)
            {
            }
        }

        public void SetUserIdentity(string nome)
        {
            try 
            {
                UXCam.SetUserIdentity(nome);
            }
            catch(Exception ex)
            {
            }
        }
    }
}
