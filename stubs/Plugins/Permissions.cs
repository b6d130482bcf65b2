// Stands in for Plugin.Permissions (and Plugin.Permissions.Abstractions), which no registry here
// serves. The user's answer to a permission prompt is the device's: the device program sets it in
// CrossPermissions.Current.Answers; a permission with no answer set is denied. Each request is
// written to the console and kept in Requests.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
    }

    public class ContactsPermission : BasePermission
    {
    }

    public class PhonePermission : BasePermission
    {
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        public Dictionary<Type, PermissionStatus> Answers { get; } = new Dictionary<Type, PermissionStatus>();
        public List<Type> Requests { get; } = new List<Type>();

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            PermissionStatus status;
            lock (Requests)
            {
                Requests.Add(typeof(T));
                if (!Answers.TryGetValue(typeof(T), out status))
                    status = PermissionStatus.Denied;
            }
            Console.WriteLine($"[Permissions] {typeof(T).Name}: {status}");
            return Task.FromResult(status);
        }
    }
}
