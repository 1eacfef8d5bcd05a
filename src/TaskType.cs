/// <summary>
/// Kinds of mission task; None is the default.
/// </summary>
public enum TaskType { None, FindFemale, GetChildToAGroup, MoveFemaleToHome, MakeAChild }
