// Game class missing from the shipped scripts, written from its callers: what an Accessory puts on
// the cow (AccessoriesScreen.OnScrollValueChanged).
public enum AccessoryType
{
    // Only the cow's texture changes.
    None,
    // Only the accessory object is shown; the cow keeps its default texture.
    Gameobject,
    // The accessory object is shown and the cow's texture changes too.
    GameobjectAndTexture
}
