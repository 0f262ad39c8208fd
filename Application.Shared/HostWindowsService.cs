using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Application.Shared {
	/// <summary>
	/// Hosted service that does no work of its own; its job is to tie the Windows service stop to
	/// the host.
	/// </summary>
	public class HostWindowsService : BackgroundService {

		private readonly IHost _host;
		private readonly ILogger<HostWindowsService> logger;

		public HostWindowsService(IHost host, ILogger<HostWindowsService> logger) {
			_host = host;
			this.logger = logger;
			this.logger.LogInformation("HostWindowsService has a new instance!");
		}

		protected override Task ExecuteAsync(CancellationToken stoppingToken) {
			return Task.CompletedTask;
		}

		public override async Task StartAsync(CancellationToken cancellationToken) {
			await base.StartAsync(cancellationToken);
		}

		private int stopping;

		public override async Task StopAsync(CancellationToken cancellationToken) {
			// Stopping the host stops every hosted service, this one included, so StopAsync is
			// reached again during the same shutdown; only the first call stops the host.
			if (Interlocked.Exchange(ref stopping, 1) == 0) {
				await _host.StopAsync(cancellationToken);
			}
			await base.StopAsync(cancellationToken);
		}

	}

}
