SELECT * FROM CXDBSequences WHERE Sequence_ID = @Sequence_ID;
