// Working replacement of SoundManager's SoundDuckingSetting, written for this project.

/// <summary>Whether a sound effect turns the music down while it plays; the game only asks for no ducking.</summary>
public enum SoundDuckingSetting
{
    DoNotDuck
}
