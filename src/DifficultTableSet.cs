/*
 * Holds three serializable DifficultTableInfo objects, each created when the set is constructed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DifficultTableSet
{
	public DifficultTableInfo guard = new DifficultTableInfo();

	public DifficultTableInfo forward = new DifficultTableInfo();

	public DifficultTableInfo center = new DifficultTableInfo();
}
