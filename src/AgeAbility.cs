/// <summary>
/// Growth stage of an animal; ChildAbility stays active only at Child.
/// </summary>
public enum Age
{
    Child,
    Adult
}

public class AgeAbility : Ability
{
    public Age age;

    public void Set(Age age)
    {
        this.age = age;
    }
}
