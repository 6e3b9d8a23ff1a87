/*
 * Contract for requesting a MAUI platform permission, chosen by type argument, and returning its
 * resulting status.
 */
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;

public interface IPermissionHandler
{
    Task<PermissionStatus> RequestPermission<TPermission>()
        where TPermission : BasePlatformPermission, new();
}
