// Stand-in for the message broadcaster plug-in: the game only calls Cleanup, and no listeners are
// ever added, so there is nothing to remove.
public static class Messenger
{
    public static void Cleanup()
    {
    }
}
