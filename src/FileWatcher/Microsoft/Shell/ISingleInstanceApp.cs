/*
 * Declares one method that takes external command-line arguments and returns a bool.
 */
using System.Collections.Generic;

namespace Microsoft.Shell {
	public interface ISingleInstanceApp {
		bool SignalExternalCommandLineArgs(IList<string> args);
	}
}
