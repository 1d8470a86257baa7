/*
 * Hosts a WPF user control whose data context is a view model built around the supplied HTTP
 * request handler. The constructor creates the view model and binds it at once, but its Initialize
 * call waits for the control's Loaded event, so the view model starts only after the control is in
 * the visual tree and laid out.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

[assembly: SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Justification = "Naming convention")]
[assembly: SuppressMessage("Microsoft.Naming", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Naming convention")]
[assembly: SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Naming convention")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1302:InterfaceNamesMustBeginWithIAndCamelCase", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed. Suppression is OK here.")]
[assembly: SuppressMessage("Microsoft.Design", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.", Scope = "member", Target = "Teltarex.Acme.ChromiumBrowser.TeltarexStartHost.#InitializeComponent()")]
[assembly: SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "Reviewed. Suppression is OK here.", Scope = "member", Target = "Teltarex.Acme.ChromiumBrowser.TeltarexStartHost.#.ctor(Teltarex.Acme.Server.IHttpRequestHandler)")]

namespace Teltarex.Acme.ChromiumBrowser
{
    using Teltarex.Acme.Server;

    public partial class TeltarexStartHost : UserControl
    {
        /// <summary>
        /// Created once in the constructor and also set as DataContext, so the bindings and
        /// OnLoaded share the same instance.
        /// </summary>
        private TeltarexStartHostViewModel _viewmodel;

        public TeltarexStartHost(IHttpRequestHandler httpRequestHandler)
        {
            this.InitializeComponent();
            // Loaded is only raised after the constructor has returned and the control is in a
            // tree, so _viewmodel is already set by the time OnLoaded runs.
            this.Loaded += this.OnLoaded;
            this._viewmodel = new TeltarexStartHostViewModel(httpRequestHandler);
            this.DataContext = this._viewmodel;
        }

        /// <summary>
        /// WPF can raise Loaded again if the control is removed and re-added to the tree; the
        /// handler stays subscribed, so Initialize runs each time.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // we need to delay the loading until this object is loaded
            // and we can retrieve the actual size.
            this._viewmodel.Initialize();
        }
    }
}
