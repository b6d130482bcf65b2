/*
 * Platform service contract that returns the device's email account and phone number as strings.
 */
namespace SeguroApp.DependencyServices
{
    public interface IDeviceInformation
    {
        string GetEmailAccount();
        string GetPhoneNumber();
    }
}
