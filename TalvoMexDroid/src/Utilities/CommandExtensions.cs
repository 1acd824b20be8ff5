using System.Windows.Input;

namespace TalvoMex.Droid
{
    public static class CommandExtensions
    {
        /// <summary>
        /// Runs a command that takes no parameter, e.g. ViewModel.LoadCommand.Execute().
        /// </summary>
        public static void Execute(this ICommand command) => command.Execute(null);
    }
}
