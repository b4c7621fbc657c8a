/// <summary>
/// The base of the client data tables (forms).
/// </summary>
public abstract class AAlbenorDataForm
{
}
