/*
 * Holds one level's settings as an asset made from the editor's Create menu: objectives and goals,
 * move limit, a grid that defaults to 6 by 6, flavors, tutorial flags and feature toggles.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level", menuName = "Level", order = 1)]
public class LevelScriptableObject : ScriptableObject {
	public List<Objectives> objectives;
	public List<int> objectiveGoals;
	public int moveLimit;
	public int gridHeight = 6;
	public int gridWidth = 6;
	public eFlavor[] flavors;
	public bool tutorialLevelOne;
	public bool tutorialLevelTwo;
	public bool tutorialLevelSpin;
	public GameObject tutorialCanvas;
	public string level;
	public bool flavorEnabled;
	public bool antiEnabled;
	public bool spinEnabled;
	public int extraMoves;
}
