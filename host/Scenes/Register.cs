// Every scene the scripts name or need, each with its builder.
using UnityEngine;

static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Init", Init);
        Engine.RegisterScene("Home", Home);
        Engine.RegisterScene("CharacterRoom", () => Room(false));
        Engine.RegisterScene("Shop", () => Room(true));
        Engine.RegisterScene("CharacterRoom_Debug", RoomDebug);
        Engine.RegisterScene("Gacha", Gacha);
        Engine.RegisterScene("Recycle", Recycle);
        Engine.RegisterScene("HellStore_Title", () => MiniTitle(PARTTIME.HellStore));
        Engine.RegisterScene("HellStore_Play", HellStorePlay);
        Engine.RegisterScene("HamBarGar_Title", () => MiniTitle(PARTTIME.HamBarGar));
        Engine.RegisterScene("HamBarGar_Play", HamBarGarPlay);
        Engine.RegisterScene("Title", Title);
        Engine.RegisterScene("Play", Play);
    }
}
