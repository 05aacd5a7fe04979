/*
 * Top-level game states; Tutorial comes first, so it is the default value 0.
 */
using UnityEngine;

public enum GameState
{
	Tutorial,
	Paused,
	Intro,
	Playing,
}
