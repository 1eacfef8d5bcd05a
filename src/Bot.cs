/// <summary>
/// Animal subclass for non-player animals, adding only the mustLookOnTarget flag.
/// </summary>
public class Bot : Animal
{
    public bool mustLookOnTarget;
}
