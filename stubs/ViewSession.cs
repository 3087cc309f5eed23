// Plain stand-in for Awesome.Iiko.ViewSession, the library that opens the plug-in's windows on the
// host's desktop. There is no desktop here, so it does nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() { }

        public static void Shutdown() { }
    }
}
