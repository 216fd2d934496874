// Stand-in for the table of hidden strings and flags that the original build reads through
// c.af.ain(int) and c.af.aim(int). It holds none of that text: ain gives back the number it is
// asked for, as text, and aim answers true, so that the handlers it gates run.
namespace c
{
    internal static class af
    {
        internal static string ain(int id)
        {
            return id.ToString();
        }

        internal static bool aim(int id)
        {
            return true;
        }
    }
}
