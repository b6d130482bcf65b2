// Stands in for Android.Accounts.AccountManager and Account: the accounts are those the device
// program sets in HeadlessDevice.Accounts.
using System.Linq;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public string Type { get; }
    }

    public class AccountManager : Java.Lang.Object
    {
        public static AccountManager Get(Context context) => new AccountManager();

        public Account[] GetAccountsByType(string type) => HeadlessDevice.Accounts.Where(a => a.Type == type).ToArray();
    }
}
