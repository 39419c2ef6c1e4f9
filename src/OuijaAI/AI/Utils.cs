namespace OuijaAI.AI
{
    public static class Utils
    {
        // While true, SpiritAI hands on a bot's reply without validating it.
        public static readonly bool DEBUG = false;
    }
}
