// Stands in for the device part of Xamarin.Essentials' Permissions (the served assembly only
// throws on this machine). The user's answer to a permission prompt is the device's: the device
// program sets it in Answers (no answer set: denied). A permission not yet granted checks as
// Denied, as on Android; each request is written to the console and kept in Requests.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        public static Dictionary<Type, PermissionStatus> Answers { get; } = new Dictionary<Type, PermissionStatus>();
        public static List<Type> Requests { get; } = new List<Type>();

        static readonly Dictionary<Type, PermissionStatus> situacao = new Dictionary<Type, PermissionStatus>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public class BasePlatformPermission : BasePermission
        {
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                lock (situacao)
                {
                    return Task.FromResult(situacao.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Denied);
                }
            }

            public override Task<PermissionStatus> RequestAsync()
            {
                PermissionStatus status;
                lock (situacao)
                {
                    Requests.Add(GetType());
                    if (!Answers.TryGetValue(GetType(), out status))
                        status = PermissionStatus.Denied;
                    situacao[GetType()] = status;
                }
                Console.WriteLine($"[Permissions] {GetType().Name}: {status}");
                return Task.FromResult(status);
            }
        }

        public class StorageWrite : BasePlatformPermission
        {
        }
    }
}
