/*
 * Builds a theme from one serialized line. The text before the first comma is the id, and the rest
 * is handed to ThemeInformation to fill the theme fields, the road object ids and the pattern
 * sequences. GeneratePattern expands those sequences into a flat list of pattern names.
 * GetRoadObjectEnumerator turns the road object ids into resource paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataTheme {
	public readonly int id;
	public readonly string fileName;
	public readonly string themeName;
	public readonly string thumbImage;
	public readonly string effect;
	public Theme.ThemeEnvironment environment;
	public readonly int unlockQuestId;
    
    private List<object> roadObjectList;
    private List<object> sequences;

	public DataTheme (string serializedTheme) {
		// Split is an iterator, so each MoveNext computes the next piece: the first yields the id
		// text and the second the remainder.
		IEnumerator<string> splitter = Split(serializedTheme);
        splitter.MoveNext();
		this.id = int.Parse(splitter.Current);
        splitter.MoveNext();

		ThemeInformation.DeserializeTheme(splitter.Current, out fileName, out themeName, out thumbImage, out effect, out unlockQuestId, out environment, out roadObjectList, out sequences);
	}

	private static IEnumerator<string> Split(string serializedTheme) {
		// The text must contain a comma. With none, IndexOf returns -1 and Substring throws
		// ArgumentOutOfRangeException on the first MoveNext.
		int idSeperator = serializedTheme.IndexOf(',');
		yield return serializedTheme.Substring(0, idSeperator);
		yield return serializedTheme.Substring(idSeperator + 1);
	}

	public string[] GeneratePattern() {
        return GeneratePatternAux(sequences).ToArray();
	}

    private List<string> GeneratePatternAux(List<object> sequences)
    {
        List<string> pattern = new List<string>();

		for (int sequenceIndex = 0; sequenceIndex < sequences.Count; ++sequenceIndex) {
            object sequence = sequences[sequenceIndex];
            
			int count;
			bool isRandomized;
            List<object> sequenceArrangement;

            ThemeInformation.DeserializeSequence(sequence, out count, out isRandomized, out sequenceArrangement);

            // count is the number of entries to emit, so the arrangement is cycled until count
            // runs out: [A, B] with count 5, not randomized, gives A, B, A, B, A.
            while (count > 0) {
                List<object> arrangement;
                if (isRandomized) {
                    // When the sequence is randomized, the arrangement is reshuffled at the start
                    // of each cycle.
                    arrangement = Randomize<object>.Shuffle(sequenceArrangement);
                }
                else {
                    arrangement = sequenceArrangement;
                }

                for (int arrangementIndex = 0; arrangementIndex < arrangement.Count && 0 < count; ++arrangementIndex, --count) {
                    string patternObject = arrangement[arrangementIndex] as string;
                    if (patternObject != null) {
                        pattern.Add(patternObject);
                    }
                    else {
                        // A non-string entry is treated as a nested sequence list and expanded
                        // recursively. It uses one unit of count however many names it adds.
                        pattern.AddRange(GeneratePatternAux(arrangement[arrangementIndex] as List<object>));
                    }
                }
            }
        }

        return pattern;
    }

    public IEnumerator<string> GetRoadObjectEnumerator() {
        if (roadObjectList == null) {
            yield break;
        }

		for (int objectIndex = 0; objectIndex < roadObjectList.Count; objectIndex++) {
            // The ids are stored boxed as long, and unboxing must use that exact type before
            // narrowing to int.
            int roadObjectId = (int) ((long) roadObjectList[objectIndex]);

            RoadObjectHelper.RoadObject type = GetRoadObjectType(roadObjectId);
            // Ids whose category is neither obstacle nor in-game item map to TUTORIAL and yield no
            // path.
            if (type == RoadObjectHelper.RoadObject.TUTORIAL) {
                continue;
            }

            yield return RoadObjectHelper.GetResourcePath(type, roadObjectId);
        }
    }

    private static RoadObjectHelper.RoadObject GetRoadObjectType(int roadObjectId) {
        CSVType csvType = CategoryManager.GetCSVType(roadObjectId);
        switch (csvType) {
            case CSVType.OBSTACLE: return RoadObjectHelper.RoadObject.OBSTACLE;
            case CSVType.INGAME_ITEM: return RoadObjectHelper.RoadObject.ITEM;
        }

        return RoadObjectHelper.RoadObject.TUTORIAL;
    }
}
