// Stand-in for the AlraTec SDK's native bridge (AlraTec.NativeBridge): the mock "disable ads?" dialog
// answers here; it reports a click on the cross (the game then offers its no-ads purchase).
namespace AlraTec
{
    public static class NativeBridge
    {
        public static void DisableAd(string gameObjectName) => Ad.RaiseCrossClicked();
    }
}
