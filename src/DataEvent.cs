/*
 * Holds one event row as read-only fields in the order of the table's columns, storing the name
 * argument as eventName.
 */
using UnityEngine;

public class DataEvent {
	public readonly int id;
	public readonly string eventName;
	public readonly string description;
	public readonly string link;
	public readonly string image;
	public readonly string bannerImage;

	public DataEvent(int id, string name, string description, string link, string image, string bannerImage) {
		this.id = id;
		this.eventName = name;
		this.description = description;
		this.link = link;
		this.image = image;
		this.bannerImage = bannerImage;
	}
}
