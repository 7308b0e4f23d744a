using System;
using System.IO;
using System.Text;
using Xunit;
using ZENTEFEN.WIN;

public class RecordTests
{
	[Fact]
	public void Prova()
	{
		Assert.True(true);
	}
}
