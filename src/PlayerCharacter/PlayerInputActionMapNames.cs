/*
 * Holds the names of the Gameplay and Menu input action maps.
 */
namespace PlayerCharacter
{
    public struct PlayerInputActionMapNames
    {
        public const string Gameplay = "Gameplay";
        public const string Menu = "Menu";
    }
}
