/*
 * Reads the first Google account name and the SIM line number through Android system services, and
 * returns an empty string when a call throws. Both methods take their context from
 * MainActivity.CurrentActivity, which must already be set.
 */
using System;
using Android.Accounts;
using Android.Content;
using Android.Telephony;
using SeguroApp.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(SeguroApp.Droid.DependencyServices.DeviceInformation))]
namespace SeguroApp.Droid.DependencyServices
{
    public class DeviceInformation : IDeviceInformation
    {
        public string GetEmailAccount()
        {
            try
            {
                var ctx = MainActivity.CurrentActivity.BaseContext;
                var manager = AccountManager.Get(ctx);
                var accounts = manager.GetAccountsByType("com.google");

                // A null or empty account array also yields an empty string.
                if (accounts != null && accounts.Length > 0)
                {
                    return accounts[0].Name;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public string GetPhoneNumber()
        {
            try
            {
                var ctx = MainActivity.CurrentActivity.BaseContext;
                var tm = (TelephonyManager)ctx.GetSystemService(Context.TelephonyService);

                // Replace removes every occurrence of "+55", not only a leading one, and a null
                // Line1Number yields null rather than an empty string.
                return tm.Line1Number?.Replace("+55", string.Empty);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
    }
}
