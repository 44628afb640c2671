// Stand-in for GalaSoft MvvmLight (not available here): only the members AlsaRix uses
// (LoginViewModel: new RelayCommand(Action)). ICommand comes from System.dll; CommandManager
// (PresentationCore) is deliberately not used, so this runs under Mono too.
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        // Always executable, so the state never changes and the event is never raised.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
