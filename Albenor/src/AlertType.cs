/// <summary>
/// Which alert an AlertData opens. The values start at 1, so an alert with no button set opens
/// nothing.
/// </summary>
public enum AlertType
{
    SingleBtn = 1,
    TwoBtn,
    ThreeBtn,
    Text
}
