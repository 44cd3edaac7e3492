namespace TABGInput
{
    public enum InputType
    {
        Any,
        Keyboard,
        KeyboardAndMouse = Keyboard,
        Controller
    }
}
