/*
 * Declares a handler signature taking a sender and ActionBarDrawerEventArgs.
 */
namespace TalvoMex.Droid.Views.Common {
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);
}
