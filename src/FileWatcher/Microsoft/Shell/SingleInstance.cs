using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Microsoft.Shell {
	/// <summary>
	/// Keeps one instance of the application for each user. The first instance holds a named mutex
	/// and listens on a named pipe; a later launch sends its arguments down that pipe and quits.
	/// </summary>
	public static class SingleInstance<TApplication>
		where TApplication : Application, ISingleInstanceApp {
		private const int ConnectTimeoutMillis = 3000;

		private static Mutex singleInstanceMutex;
		private static CancellationTokenSource listening;

		/// <summary>
		/// True for the first instance. A later launch hands its arguments to the first one and
		/// gets false.
		/// </summary>
		public static bool InitializeAsFirstInstance(string uniqueName) {
			var name = uniqueName + Environment.UserName;
			bool firstInstance;
			var mutex = new Mutex(true, name, out firstInstance);

			if (!firstInstance) {
				mutex.Dispose();
				SignalFirstInstance(name, Environment.GetCommandLineArgs());
				return false;
			}

			singleInstanceMutex = mutex;
			listening = new CancellationTokenSource();
			var token = listening.Token;
			Task.Run(() => ListenAsync(name, token));
			return true;
		}

		/// <summary>
		/// Stops listening and releases the mutex.
		/// </summary>
		public static void Cleanup() {
			if (listening == null)
				return;

			listening.Cancel();
			listening.Dispose();
			listening = null;
			singleInstanceMutex.ReleaseMutex();
			singleInstanceMutex.Dispose();
			singleInstanceMutex = null;
		}

		/// <summary>
		/// Each connection brings one launch's arguments, a line each, which reach the application
		/// on its UI thread.
		/// </summary>
		private static async Task ListenAsync(string name, CancellationToken token) {
			while (!token.IsCancellationRequested) {
				try {
					using (var pipe = new NamedPipeServerStream(name, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous)) {
						await pipe.WaitForConnectionAsync(token);

						var args = new List<string>();
						using (var reader = new StreamReader(pipe)) {
							string line;
							while ((line = await reader.ReadLineAsync()) != null)
								args.Add(line);
						}

						var app = Application.Current as TApplication;
						if (app != null)
							await app.Dispatcher.BeginInvoke(new Action(() => app.SignalExternalCommandLineArgs(args)));
					}
				}
				catch (OperationCanceledException) {
					return;
				}
				catch (IOException) {
					// The other launch broke off; wait for the next one.
				}
			}
		}

		private static void SignalFirstInstance(string name, IList<string> args) {
			try {
				using (var pipe = new NamedPipeClientStream(".", name, PipeDirection.Out)) {
					pipe.Connect(ConnectTimeoutMillis);
					using (var writer = new StreamWriter(pipe)) {
						foreach (var arg in args)
							writer.WriteLine(arg);
					}
				}
			}
			catch (TimeoutException) {
				// The first instance is not listening yet or any more.
			}
			catch (IOException) {
			}
		}
	}
}
