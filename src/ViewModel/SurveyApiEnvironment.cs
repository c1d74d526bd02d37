/*
 * Names the two survey API environments, pre-production and production.
 */
namespace SetUp.ViewModel
{
    public enum SurveyApiEnvironment
    {
        PreProd,
        Prod
    }
}
