/*
 * Declares one method through which a tab returns a ConfigActionEntry.
 */
namespace FileWatcher {
	internal interface IActionTab {
		ConfigActionEntry GetAction();
	}
}
