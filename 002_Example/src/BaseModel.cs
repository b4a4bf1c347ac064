/*
 * Plain data holder giving a model an id, name and description.
 */
using UnityEngine;

public class BaseModel {
	public int id;
	public string name;
	public string description;
}
