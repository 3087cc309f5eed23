// The example host: it does the POS host's part for the plug-in and no more.
using System;
using Resto.Front.Api;

namespace Example
{
    /// <summary>
    /// Serves as the log, operation service, terminal and restaurant at once, so GetHostTerminal
    /// and GetHostRestaurant hand back this same object.
    /// </summary>
    public sealed class Host : ILog, IOperationService, ITerminal, IRestaurant
    {
        /// <summary>
        /// Id and DepartmentId are new on each run of the host.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string Name => Environment.MachineName;
        public string CompanyName { get; set; }
        public Guid DepartmentId { get; } = Guid.NewGuid();

        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;

        /// <summary>
        /// The log methods write one line to standard output behind a fixed-width prefix; the tests
        /// read these lines back, e.g. "ERROR failed 1 | boom".
        /// </summary>
        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Warn(string message) => Console.WriteLine("WARN  " + message);
        public void Error(string message, Exception exception) =>
            Console.WriteLine("ERROR " + message + " | " + exception?.Message);

        public static void Main(string[] args)
        {
            // The first argument, if given, becomes the company name; with none it stays null.
            var host = new Host { CompanyName = args.Length > 0 ? args[0] : null };
            // Log and Operations are set before the plug-in is built so that it can use them while
            // it starts.
            PluginContext.Log = host;
            PluginContext.Operations = host;
            // The plug-in stays loaded until a line is read from standard input, and disposing it
            // unloads it.
            using (new Plugin.EntryPoint())
                Console.ReadLine();
        }
    }
}
