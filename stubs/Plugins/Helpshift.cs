// Stand-in for the Helpshift SDK (Helpshift.HelpshiftSdk): the support desk is not reached; each
// call is recorded in SdkCalls.
namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static HelpshiftSdk instance;

        public static HelpshiftSdk getInstance()
        {
            if (instance == null)
                instance = new HelpshiftSdk();
            return instance;
        }

        public void install(string apiKey, string domainName, string appId)
        {
            SdkCalls.Add("HelpshiftSdk.install", apiKey, domainName, appId);
        }

        public void setNameAndEmail(string userName, string email)
        {
            SdkCalls.Add("HelpshiftSdk.setNameAndEmail", userName, email);
        }

        public void showFAQs()
        {
            SdkCalls.Add("HelpshiftSdk.showFAQs");
        }
    }
}
