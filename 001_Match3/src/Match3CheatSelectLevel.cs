/*
 * Builds a level-select list: a hidden template button is cloned once per level from the session's
 * level provider. When clicked, each clone creates a Saga match3 context for its level and moves
 * the state machine into a loading state for Match3Scene.
 */
using Match3;
using UI.LevelLoadingUI;
using UnityEngine;
using UnityEngine.UI;

public class Match3CheatSelectLevel : UiBase
{
    public GameObject EtalonButton;

    public void Initialize()
    {
        PopulateList(GameSession.Match3LevelsProvider);
    }

    private void PopulateList(Match3LevelsProvider levelsProvider)
    {
        EtalonButton.SetActive(false);
        
        foreach (Match3LevelData mLevel in levelsProvider.GetAllLevels())
        {
            CreateButton(mLevel);
        }
    }

    private void CreateButton(Match3LevelData level)
    {
        GameObject instance = Instantiate(EtalonButton.gameObject);
        instance.gameObject.SetActive(true);
        instance.transform.SetParent(EtalonButton.transform.parent);
        // SetParent keeps world scale by default, so local scale is reset to one.
        instance.transform.localScale = Vector3.one;
            
        Button buttonComponent = instance.GetComponent<Button>();
        buttonComponent.GetComponentInChildren<Text>().text = $"{level.Id} ({level.Id - 989})";
        buttonComponent.onClick.RemoveAllListeners();
            
        // The delegate captures this level, so each button loads its own level.
        buttonComponent.onClick.AddListener(delegate
        {
            Match3ContextBase match3Context = GameSession.Match3ContextKeeper.CreateContext(level.GetLevelStructure(), Match3ContextType.Saga);
            GameSession.FSM.SetState(new LevelLoaderState(
                GameSession,
                new Match3PrewarmState(Utils.UIPath.FromType<LevelLoadingUI>(), GameSession, match3Context, new StartBoostersInfo()),
                "Match3Scene",
                false,
                true));
        });
    }
}
