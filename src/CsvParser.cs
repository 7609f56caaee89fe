using System.Collections.Generic;
using UnityEngine;
using System.Text;

// CSV 한 줄을 나타내는 클래스.
public class CsvRow : List<string>
{
	// Variables
	int rowNumber;
	
	// Public member functions

	public void SetRowNumber(int _rowNumber)
	{
		rowNumber = _rowNumber;
	}
	
	// Return the number of colomn in that row
	int size()
	{
		return this.Count;
	}
	
	public string GetString(int index)
	{
		try
		{
			// An index past the row end throws and is rethrown with the same message.
			string valueString = this[index];
			
			if (valueString.Length <= 0)
			{
				return string.Empty;
			}
			
			return valueString;
		}
		
		catch(System.Exception ex)
		{
			throw new System.Exception(ex.Message, ex);
		}
	}
	
	public int GetInt(int index)
	{
		try
		{
			string valueString = this[index];
			
			// An empty cell reads as 0; an empty or missing GetBool cell reads as false.
			if (valueString.Length <= 0)
			{
				return 0;
			}
			
			return System.Convert.ToInt32(valueString);
		}
		
		catch(System.Exception ex)
		{
			throw new System.Exception(ex.Message, ex);
		}
	}
	
	public float GetFloat(int index)
	{
		try
		{
			string valueString = this[index];
			
			if (valueString.Length <= 0)
			{
				return 0;
			}
			
			// The data files write a point for decimals, whatever the device's culture.
			return System.Single.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture);
		}
		
		catch(System.Exception ex)
		{
			throw new System.Exception(ex.Message, ex);
		}
	}
	
	public bool GetBool(int index)
	{
		int valueInt = GetInt(index);
		
		if (0 == valueInt)
		{
			return false;
		}
		
		return true;
	}
}



/// CSV 파일을 로드해서 CsvRow의 형태로 한 줄씩 리턴해주는 역할.
public class CsvParser
{
	// 줄바꿈 문자(alt+enter로 셀 내부에서 줄바꿈 문자를 넣으면 생성되는 문자. alt+enter로 입력한 문자를 메모장에서 보면 안 보이는데,
	// 메모장에서 \r관련 설정이 '항상 켜기' 여야 볼 수 있다)
	const char altNewLine = '\r';

	
	// Variables
	string	stringBuffer;
	int		stringBufferLength;
	
	int		indicatorIndex;
	
	char	delimiter;
	char	quote;
	char	newLine;
	bool	isNextRowReady;
	int		rowNumber;
	
	CsvRow	nextRow;
	
	
	
	// Public member functions
	
	// fileName이 TextAsset이라고 가정함
	public CsvParser(string fileName, char _delimiter = ',', char _quote = '"', char _newLine = '\n')
	{
		// Files are looked up under "Csv/" with a ".txt" extension in the asset bundle.
		fileName = fileName.Insert(0, "Csv/");

		TextAsset textData = GenericSingleton<AssetBundleManager>.Instance.GetAssetBundleData<TextAsset>(fileName, false, ".txt");
		this.stringBuffer = textData.text;
	
		initCsvParser(stringBuffer, stringBuffer.Length, _delimiter, _quote, _newLine);
	}

    // TextAsset이라고 가정함
	public CsvParser(TextAsset textAsset)
    {
        stringBuffer = textAsset.text;

        initCsvParser(stringBuffer, stringBuffer.Length, ',', '\"', '\n');
    }

	// string buffer를 가지고 construct하려면 이쪽에 넣으면 됨.
	public CsvParser(string buffer, int bufferLength, char _delimiter = ',', char _quote = '"', char _newLine = '\n')
	{
		initCsvParser(buffer, bufferLength, _delimiter, _quote, _newLine);
	}

	void initCsvParser(string buffer, int bufferLength, char _delimiter, char _quote, char _newLine)
	{
		stringBuffer = buffer;
		stringBufferLength = bufferLength;
		
		delimiter = _delimiter;
		quote = _quote;
		newLine = _newLine;
		
		indicatorIndex = 0;
		
		isNextRowReady = false;
		
		rowNumber = 0;
		
		nextRow = new CsvRow();
	}
	
	// parser의 stateless 특성을 유지하기 위해 NextRow()를 바로 호출하지 않고
	// HasNextRow()를 호출해서 결과값을 가지고 있다가 NextRow()를 호출하도록 외부에서
	// 처리되도록 함.
	public bool HasNextRow()
	{
		// 하나의 row를 모두 읽을 때까지 현재 row가 consume 되지
		// 않는 동안 아무리 많이 호출해도 row의 끝에 도달하지 않는 한
		// 이전 결과값을 계속 반환.
		if (isNextRowReady)
		{
			return true;
		}
		
		isNextRowReady = ReadNextRow();
		return isNextRowReady;
	}
	
	public CsvRow NextRow()
	{
		// HasNextRow()를 호출해서 미리 nextRow가 준비되어 있으면 그를 반환
		if (isNextRowReady)
		{
			isNextRowReady = false;
			return nextRow;
		}
		
		// 아니면 그냥 다음 줄을 읽어서 반환
		bool isSuccessToRead = ReadNextRow();
		
		// 마지막까지 읽었는지 확인
		if (isSuccessToRead)
		{
			return nextRow;
		}
		
		else
		{
			throw new System.Exception("CsvRow::NextRow() No more rows!");
		}
	}
	
	
	
	// Private member functions
	bool ReadNextRow()
	{
		// When the end is reached, no row is returned, so a trailing newline gives no extra empty
		// row.
		if (indicatorIndex >= stringBufferLength)
		{
			return false;
		}
		
		// If no newline is found, the rest of the buffer is the last row.
		int readEndIndex = stringBufferLength;
		int stepDelta = 1;		// 1 step or 2 steps. 읽기 인덱스를 몇 개를 전진하는지 표시
		
		for (int i = indicatorIndex; i < stringBufferLength; ++i)
		{
			// 줄바꿈을 알아챘을 때
			if (stringBuffer[i] == altNewLine && i + 1 < stringBufferLength && stringBuffer[i + 1] == newLine)
			{
				readEndIndex = i;
				stepDelta = 2;
				break;
			}
			
			else if (stringBuffer[i] == newLine)
			{
				readEndIndex = i;
				stepDelta = 1;
				break;
			}
		}
		
		bool isSuccessToRead = ParseRow(stringBuffer, indicatorIndex, readEndIndex);
		
		if (isSuccessToRead)
		{
			indicatorIndex = readEndIndex + stepDelta;
			++rowNumber;
			
			nextRow.SetRowNumber(rowNumber);
		}
		
		return isSuccessToRead;
	}
		
	bool ParseRow(string line, int lineStartIndex, int lineEndIndex)
	{
		nextRow.Clear();
		
		// An empty line yields a row with no cells rather than one empty cell.
		if (lineStartIndex >= lineEndIndex)
			return true;
		
		bool isInsideQuote = false;
		StringBuilder cellString = new StringBuilder();
		
		for (int i = lineStartIndex; i < lineEndIndex; ++i)
		{
			char currentChar = line[i];
			
			if (currentChar == quote)	// 검사대상 char이 Quote일 경우
			{
				if (isInsideQuote)
				{
					// Two quotes inside quotes emit one literal quote, so """a""" gives "a" with its
					// quotes and "" gives an empty cell.
					if (i + 1 < lineEndIndex && line[i + 1] == quote)
					{
						cellString.Append(quote);
						i += 1;
					}
					else
						isInsideQuote = false;
				}
				
				else
				{
					isInsideQuote = true;
				}
			}
		
			else if (currentChar == '\\')	// 검사대상 char이 \일 경우
			{
				// The two characters backslash and 'n' become a real newline, for example "a\nb"
				// gives two lines in the cell.
				if (i + 1 < lineEndIndex && line[i + 1] == 'n' )
				{
					cellString.Append("\n");
					i += 1;
				}
				else
				{
					cellString.Append(currentChar);
				}
			}
			
			else if (currentChar == delimiter)	// 검사대상 char이 Delimiter일 경우
			{
				if (isInsideQuote)
				{
					cellString.Append(currentChar);
				}
				
				else
				{
					// The cell is added only at a delimiter outside quotes, so "comma,test" stays
					// one cell.
					nextRow.Insert(nextRow.Count, cellString.ToString());

					// Clear the buffer.
					cellString.Length = 0;
					cellString.Capacity = 0;
				}
			}
			
			else						// 검사대상 char이 수용가능한 char일 경우
			{
				cellString.Insert(cellString.Length, currentChar);
			}
		}
		
		// The last cell is always added, so a trailing delimiter produces a final empty cell.
		nextRow.Insert(nextRow.Count, cellString.ToString());
	
		return true;
	}
	
	public static void UnitTest(string csvFilePath = "")
	{
		System.DateTime time;
		time = new System.DateTime();

		time = System.DateTime.Now;
		
		if (csvFilePath.Length > 0)
		{
			CsvParser parser = new CsvParser(csvFilePath, ',', '"', '\n');
		
			int rowCount = 0;
			while (parser.HasNextRow())
			{
				++rowCount;
				CsvRow row = parser.NextRow();
				
				for (int i = 0; i < row.Count; ++i)
				{
				}
			}
		}
		
		else
		{
			string testString = string.Empty;
			testString += "aksdkajshd\nalsjkj\na";
			testString += ",,화이트 화장대,100,1,10,10,1,1,,,2,,Furniture_DressingTable01_d%d.png,\"comma,test doing\",next\n120,,화이트 화장대 의자A,100,1,10,10,1,1,,,2,,Furniture_Lv02Chair02_d%d.png,\"\"\"comma,test doing\"\"\",";
			testString += " ";
			testString += "\n a ";
			testString += ",a,a,dsd,aasd,";
			
			CsvParser parser = new CsvParser(testString, testString.Length, ',', '"', '\n');
			
			int rowCount = 0;
			while(parser.HasNextRow())
			{
				++rowCount;
				CsvRow row = parser.NextRow();
				
				for (int i = 0; i < row.Count; ++i)
				{
				}
			}
		}
	}
}
