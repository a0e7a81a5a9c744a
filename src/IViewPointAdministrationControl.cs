namespace ViewPointAdministrationControl
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Defines the interface for the 
    /// <see cref="ViewPointAdministrationControl.ViewPointAdministrationControl"/> class.
    /// The interface is a IAdministrationControl implementation whereas the 
    /// ViewPointAdministrationControl can be launched from the COM Object Browser.To be able 
    /// to launch the ViewPointAdministratorControl from the COM Object Browser, assembly 
    /// ViewPointAdministratorControl needs to be exposed to COM because the
    /// ViewPointAdministrationControl launching by the COM Object Browser requires the interface
    /// to be seen from the Type Library.
    /// </summary>
    [Guid("A56D76AA-ACA7-4ddd-9BAC-C58A8E9EA8E3")]    
    public interface IViewPointAdministrationControl
    {
        /// <summary>
        /// Gets or sets the name of the application being packaged. The application will be
        /// passed to the ViewPoint Configuration Tool when it is launched.
        /// </summary>
        /// <value>The name of the application.</value>
       string ApplicationName { get; set; }
 
        /// <summary>
        /// Gets or sets the ramlm/lmd output path. This is the data folder that holds the lmd 
        /// files. The path will be passed to the ViewPoint Configuration Tool when it is launched.
        /// </summary>
        /// <value>The output path.</value>
        string OutputPath { get; set; }
        
        /// <summary>
        /// Gets or sets the active directory ADsPath property (the ADsPath for the
        /// domain/forest containing the application). The ADsPath will be passed to the 
        /// ViewPoint Configuration Tool when it is launched.
        /// </summary>
        /// <value>The scope ADs path.</value>
        string ScopeADsPath { get; set; }
        
        /// <summary>
        /// Launches the ViewPoint Configuration Tool as a separate process and blocks until
        /// the process exits. DoModal method is used when this component is linked into
        /// a native application that is packaged using the PackageApplication tool. 
        /// The PackageAppplication tool requires all the linked-in packaging components 
        /// (COM objects) to be prepared for the modal window handling. Although the 
        /// native PackageApplication tool handles the blocking during the modal display, 
        /// the linked-in COM object (the ViewPoint Configuration Tool) needs to implement 
        /// the DoModal method to be compliant with the packaging framework. The 
        /// parentWindowHandle argument is ignored since there is no universal way to get
        /// the window handle of other managed (or non-windows based UI) application. 
        /// Normally, (in a .NET application) one could directly pass a WPF Window as the 
        /// parent window of the ConfigurationTool being launched, but marshaling a 
        /// WPF Window object to a native (non-clr) code requires a special kind of hosting process. 
        /// As a side note HwndHost sample from the MSDN is the sample showing how to host
        /// any Win32 window inside a WPF Window. HwndHost represents the opposite 
        /// of hosting (the ConfigurationTool being the WPF Window) 
        /// and parentWindowHandle is not obtained by leveraging this kind of hosting.
        /// </summary>
        /// <param name="parentWindowHandle">ignored</param>
        /// <returns>Pseudo result (enumerated constant). The PackageApplication tool will read the 
        /// pseudo result if &lt; 4 and wait for the COM object to call
        /// ITransitionComponent::TransitionCompleted(current version guid, 
        /// HResult indicating the pseudo result). 
        /// If returned result is &gt;= 4, the PackageApplication assumes the component has waited on its
        /// own and is not going to call ITransitionComponent methods.</returns>
        /// <remarks>
        /// Should not throw.
        /// </remarks>
        int DoModal(int parentWindowHandle);
        
        /// <summary>
        /// Indicates whether this component should be launched during the package conversion.
        /// </summary>
        /// <returns><c>true</c> if this component should run during the
        /// conversion; <c>false</c> otherwise.</returns>
        bool IsEnabled();

        /// <summary>
        /// Gets or sets the major version number of the ViewPoint being targeted.
        /// </summary>
        /// <value>The major version.</value>
        byte ViewMajorVersion { get; set; }

        /// <summary>
        /// Gets or sets the minor version number of the View being targeted.
        /// </summary>
        /// <value>The minor version.</value>
        byte ViewMinorVersion { get; set; }

        /// <summary>
        /// Returns a list of available View versions
        /// </summary>
        /// <returns>A string list of applicable View versions</returns>
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly", 
            Justification = "The name of the product is ViewPoint",
            MessageId = "ViewPoint")]
        string[] GetAvailableViewPointVersions();
    }
}
