using UnityEngine;

/// <summary>
/// A character who visits the farm with quests: a name from the QuestVisitorDescriptions sheet,
/// the FarmVisitor that shows them, and how many times they have come.
/// </summary>
public class Person : SerializableObject {

    private string _name;
    private FarmVisitor _visitor;
    private int _visits;

    public Person(string name, FarmVisitor visitor) {
        _name = name;
        _visitor = visitor;
        _visitor.person = this;
    }

    public string name { get { return _name; } }

    public FarmVisitor visitor { get { return _visitor; } }

    public int visits { get { return _visits; } }

    public void OnVisit() {
        _visits++;
    }

    /// <summary>
    /// The localized description; its key is the VALUE of the person's row.
    /// </summary>
    public string GetDescription() {
        return Utils.GetLocalized(GameController.parameters.GetParam<string>("QuestVisitorDescriptions", _name, Params.VALUE));
    }

    public void WriteState(ES2Writer writer) {
        writer.Write(_visits);
    }

    public void ReadState(StateReader reader) {
        _visits = reader.Read<int>();
    }
}
