// Plain stand-in for the POS host's plugin API (Resto.Front.Api), which no registry serves: only
// what the plug-in calls. The host implements the interfaces and sets them on PluginContext.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface ITerminal { Guid Id { get; } string Name { get; } }

    public interface IRestaurant { string CompanyName { get; } Guid DepartmentId { get; } }

    public interface IOperationService { ITerminal GetHostTerminal(); IRestaurant GetHostRestaurant(); }

    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : System.Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) { }
    }
}
