/*
 * Splits a command stream into lexemes for the text protocol. Each Next call skips spaces and
 * tabs, then reads either a line break or a run of other characters, and maps it through a table
 * of command words to a Token; unknown words become S_String. The character that follows the last
 * lexeme is kept in field c between calls, so one scanner serves one stream and its calls must run
 * in sequence. Once the current token is QUIT, Next does nothing.
 */
using System;
using System.Collections;
using System.IO;
using log4net;

namespace Replica
{
	public class CommandStreamScanner
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(SyncService));
		
		//Константы
		private Hashtable LexToToken;
		private string SpaceChars;
		private Stream CommandStream;

		private string _CurLex;
		public string CurLex
		{	
			get
			{
				return _CurLex;
			}
		}

		private Token _CurToken;
		public Token CurToken
		{	
			get
			{
				return _CurToken;
			}
		}

		/// <summary>
		/// Lookahead character; it starts as a space so that the first Next call begins by reading
		/// from the stream.
		/// </summary>
		char c = ' ';

		public CommandStreamScanner(Stream pCommandStream)
		{
			CommandStream = pCommandStream;
			LexToToken = new Hashtable();
			SpaceChars = " \t";
			InitLexToToken();
		}

		private void InitLexToToken()
		{
			LexToToken.Add("USER", Token.USER);
			LexToToken.Add("PASS", Token.PASS);
			LexToToken.Add("QUIT", Token.QUIT);
			LexToToken.Add("STMG", Token.GET_STAMP);
			LexToToken.Add("STMP", Token.PUT_STAMP);
			LexToToken.Add("ADDG", Token.GET_ADDITION);
			LexToToken.Add("\r\n", Token.S_EOL);
		}

		public void Next()
		{
			if (_CurToken != Token.QUIT)
			{
				_CurLex = "";

				while ((CommandStream.CanRead) && (SpaceChars.IndexOf(c) != -1))
					c = (char) CommandStream.ReadByte();
				if (c == '\uffff') // ReadByte вернул -1: соединение закрыто
					_CurToken = Token.QUIT;
				else if (c == '\r') // Если встретили перевод строки
				{
					// _CurLex holds only the carriage return here, so the "\r\n" table entry is
					// never matched and S_EOL is set directly.
					_CurLex = c.ToString();
					c = (char)CommandStream.ReadByte(); // Ждем код символа 10
					c = ' ';							// Его вообще нет в строке
					_CurToken = Token.S_EOL;			// Лексема установлена
				}
				else
				{
					while ((CommandStream.CanRead) && (SpaceChars.IndexOf(c) == -1) && (c != '\r') && (c != '\uffff'))
					{
						_CurLex += c;
						c = (char) CommandStream.ReadByte();
					}
					_log.Info("Получена лексема" + _CurLex);
					try 
					{
						// A missing key yields null from the Hashtable, and unboxing null to Token
						// throws, which sends unknown words to S_String.
						_CurToken = (Token) LexToToken[_CurLex];
					}
					catch (Exception)
					{
						_CurToken = Token.S_String;
					}
				}
			}
		}

	}

}
