namespace Host
{
    // The data assets the scripts load from Resources, registered as the engine's asset folder would hold them.
    public static class Assets
    {
        public static void Register()
        {
            ItemPrefabs.RegisterResources();
        }
    }
}
