using System.Windows;

namespace Milon {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application {
    }
}
