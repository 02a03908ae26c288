/*
 * Sound names passed to PlaySound: the speed power up plays Chili, the jump plays Bounce.
 */
namespace Happy.Logic
{
    public class HappySounds
    {
        public const string Chili = "Chili";
        public const string Bounce = "Bounce";
        public const string Yay = "Yay";
    }
}
