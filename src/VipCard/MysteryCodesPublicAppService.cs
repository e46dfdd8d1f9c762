namespace QuaviNia.XTime.SportAnalyse.VipCard
{
    /// <summary>
    /// Public service for redemption codes; it holds the repository but exposes no operations.
    /// </summary>
    public class MysteryCodesPublicAppService : SportAnalyseAppService, IMysteryCodesPublicAppService
    {
        private readonly IMysteryCodesRepository _repository;

        public MysteryCodesPublicAppService(IMysteryCodesRepository repository)
        {
            _repository = repository;
        }
    }
}
