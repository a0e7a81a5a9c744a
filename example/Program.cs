namespace ViewPointAdministrationControl.Example
{
    using System;

    /// <summary>
    /// Does the part of the packaging tool, the control's native COM host, which is not
    /// available here: creates the control, sets its properties, asks it whether it takes part
    /// and, when it does, calls DoModal.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Drives the control as its host does.
        /// </summary>
        /// <param name="args">output folder, then optionally application name, scope ADsPath,
        /// major and minor View version</param>
        /// <returns>0 when the host's part ran, 1 when DoModal failed, 2 for usage</returns>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: <output folder> [application name] [scope ADsPath] [major] [minor]");
                return 2;
            }

            IViewPointAdministrationControl control = new ViewPointAdministrationControl();
            control.OutputPath = args[0];
            control.ApplicationName = args.Length > 1 ? args[1] : null;
            control.ScopeADsPath = args.Length > 2 ? args[2] : null;
            if (args.Length > 3)
            {
                control.ViewMajorVersion = byte.Parse(args[3]);
            }

            if (args.Length > 4)
            {
                control.ViewMinorVersion = byte.Parse(args[4]);
            }

            string[] versions = control.GetAvailableViewPointVersions();
            Console.WriteLine("Available versions: " + (versions.Length == 0 ? "none" : string.Join(", ", versions)));

            bool enabled = control.IsEnabled();
            Console.WriteLine("Enabled: " + enabled);
            if (enabled)
            {
                try
                {
                    Console.WriteLine("DoModal result: " + control.DoModal(0));
                }
                catch (Exception exception)
                {
                    Console.WriteLine("DoModal failed: " + exception.Message);
                    return 1;
                }
            }

            return 0;
        }
    }
}
