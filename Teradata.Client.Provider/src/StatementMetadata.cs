/*
 * Pairs a statement's result-column metadata with its parameter metadata, each kept in its own
 * read-only MetadataCollection copy. A null list or array on either side gives an empty collection
 * rather than null.
 */
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
  internal class StatementMetadata
  {
    private readonly MetadataCollection _columns;
    private readonly MetadataCollection _parameters;

    private StatementMetadata()
    {
    }

    public StatementMetadata(List<Metadata> columns, List<Metadata> parameters)
    {
      _columns = new MetadataCollection(columns);
      _parameters = new MetadataCollection(parameters);
    }

    public StatementMetadata(Metadata[] columns, Metadata[] parameters)
    {
      _columns = new MetadataCollection(columns);
      _parameters = new MetadataCollection(parameters);
    }

    public MetadataCollection Columns => _columns;

    public MetadataCollection Parameters => _parameters;
  }
}
