using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Sinks.SystemConsole.Themes;
using System.Runtime.CompilerServices;

namespace Application.Shared.Sinks;

/// <summary>
/// A Serilog sink that filters out log events containing the term "ChangeState"
/// in their message template before formatting and writing to the console.
/// This is useful for reducing log verbosity and improving readability.
/// </summary>
public class ChangeStateFilterSink : ILogEventSink {
	private readonly ITextFormatter _textFormatter;
	private readonly ConsoleTheme _theme;
	private readonly ILogger _consoleLogger;

	public ChangeStateFilterSink(ITextFormatter textFormatter, ConsoleTheme theme) {
		_textFormatter = textFormatter;
		_theme = theme;
		// Writes through its own console logger with a short time-only template, independent of
		// the theme and formatter of the main pipeline.
		_consoleLogger = new LoggerConfiguration()
						.MinimumLevel.Debug()
						.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}",
							theme: _theme)
						.CreateLogger();
	}

	public void Emit(LogEvent logEvent) {

		// filter out matching terms from ChangeState occurrences...
		if (logEvent.MessageTemplate.Text.Contains("ChangeState")) {
			return;
		}

		_consoleLogger.Write(logEvent);

	}

}
