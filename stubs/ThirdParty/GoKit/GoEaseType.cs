// Working replacement of GoKit's GoEaseType, written for this project: the ease types the game uses.
public enum GoEaseType
{
    Linear,
    QuadOut,
    ExpoInOut,
    BackOut,
    Punch
}
