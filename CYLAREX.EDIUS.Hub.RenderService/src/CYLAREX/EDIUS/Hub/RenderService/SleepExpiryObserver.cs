namespace CYLAREX.EDIUS.Hub.RenderService;

/// <summary>
/// Ends the pause requests (sleeps) whose expiry has passed: SleepService gives each sleep one
/// minute and extend pushes it on, but nothing else removes an expired one. Each is deleted
/// through ISleepService.DeleteSleep, which resumes the paused jobs once no sleep is left.
/// </summary>
public class SleepExpiryObserver : PeriodicBackgroundService
{
    private readonly ILogger<SleepExpiryObserver> _logger;
    private readonly IOnMemoryRepository<Sleep> _sleepRepository;
    private readonly ISleepService _sleepService;

    public SleepExpiryObserver(ILogger<SleepExpiryObserver> logger, IOnMemoryRepository<Sleep> sleepRepository, ISleepService sleepService)
    {
        _logger = logger;
        _sleepRepository = sleepRepository;
        _sleepService = sleepService;
    }

    protected override TimeSpan DueTime => TimeSpan.FromSeconds(5);
    protected override TimeSpan Period => TimeSpan.FromSeconds(5);

    protected override async Task ExecutePeriodicallyAsync(CancellationToken stoppingToken)
    {
        var now = DateTime.UtcNow;
        var expired = await _sleepRepository.QueryItemsAsync(null, int.MaxValue, x => x.expiry < now, null);
        foreach (var sleep in expired)
        {
            try
            {
                await _sleepService.DeleteSleep(sleep.id);
                _logger.LogInformation($"Sleep expired: {sleep.id}");
            }
            catch (EHubException)
            {
                // deleted by its owner meanwhile
            }
        }
    }
}
