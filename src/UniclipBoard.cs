/*
 * Exposes static SetText and GetText that route through one IBoard instance. The first call
 * creates an AndroidBoard on Android, else an EditorBoard. AndroidBoard calls static setText and
 * getText on a Java class through AndroidJavaClass; EditorBoard offers the same interface over
 * GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public interface IBoard
{
    void SetText(string str);
    string GetText();

}
public class UniClipboard {

    static IBoard _board;

    static IBoard board
    {
        get
        {
            // The instance is created lazily and then reused for every later clipboard call.
            if( _board == null )
            {
                _board = Application.platform == RuntimePlatform.Android ? (IBoard)new AndroidBoard() : new EditorBoard();
            }
            return _board;
        }
    }

    public static void SetText(string str)
    {
        Debug.Log("SetText");
        board.SetText(str);
    }

    public static string GetText()
    {
        return board.GetText();
    }
}


class EditorBoard : IBoard {
    public EditorBoard()
	{

	}

    public void SetText( string str )
    {
        GUIUtility.systemCopyBuffer = str;
    }

    public string GetText()
    {
        return GUIUtility.systemCopyBuffer;
    }
}


class AndroidBoard : IBoard {
    /// <summary>
    /// The Java class handle is made when the board is constructed, which happens on first
    /// clipboard use.
    /// </summary>
    AndroidJavaClass cb = new AndroidJavaClass( "jp.ne.donuts.uniclipboard.Clipboard" );
    public AndroidBoard()
	{

	}

	public void SetText( string str )
    {
        Debug.Log("Set Text At AndroidBoard: "+str);
        cb.CallStatic( "setText" , str );
    }

    public string GetText()
    {
        return cb.CallStatic<string>( "getText" );
    }

}
