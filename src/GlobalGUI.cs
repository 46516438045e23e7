/*
 * Singleton holding shared scene references: the three loading overlays, a cheat mask object, a
 * grayscale material and common sprites.
 */
using UnityEngine;

public class GlobalGUI : SingletonMono<GlobalGUI>
{
    public LoadBattle loadBattle;
    public LoadMainMenu loadMainMenu;
    public LoadUIView loadUIView;

    public GameObject cheatMask;

    public Material GrayscaleMaterial;

    public Sprite PlayerTournamentBGSprite;
    public Sprite QuestionSprite;

    public GlobalGUI()
    {
    }
}
