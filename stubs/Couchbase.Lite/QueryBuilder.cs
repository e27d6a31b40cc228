// Replacement for Couchbase Lite written for this tree (the package is not served): the
// QueryBuilder API. Every builder call produces a node of one small expression tree (QueryNodes.cs),
// the same tree that the SQL++ parser (N1qlParser.cs) produces; QueryEngine.cs evaluates it.
namespace Couchbase.Lite.Query
{
    /// <summary>
    /// Only part of Couchbase Lite's IExpression is declared here. Operations such as Add,
    /// Subtract, Modulo, Is and IsNot are absent, so code calling them does not compile against
    /// this stub.
    /// </summary>
    public interface IExpression
    {
        IExpression EqualTo(IExpression expression);
        IExpression NotEqualTo(IExpression expression);
        IExpression GreaterThan(IExpression expression);
        IExpression GreaterThanOrEqualTo(IExpression expression);
        IExpression LessThan(IExpression expression);
        IExpression LessThanOrEqualTo(IExpression expression);
        IExpression And(IExpression expression);
        IExpression Or(IExpression expression);
        IExpression Multiply(IExpression expression);
        IExpression Divide(IExpression expression);
        IExpression Like(IExpression expression);
        IExpression In(params IExpression[] expressions);
        IExpression Between(IExpression expression1, IExpression expression2);
        IExpression IsValued();
        IExpression IsNotValued();
    }

    public interface IPropertyExpression : IExpression
    {
        IExpression From(string alias);
    }

    public interface IMetaExpression : IExpression
    {
        IExpression From(string alias);
    }

    public interface IVariableExpression : IExpression
    {
    }

    public interface IArrayExpressionIn
    {
        IArrayExpressionSatisfies In(IExpression expression);
    }

    public interface IArrayExpressionSatisfies
    {
        IExpression Satisfies(IExpression expression);
    }

    public interface ISelectResult
    {
    }

    public interface ISelectResultAs : ISelectResult
    {
        ISelectResult As(string alias);
    }

    public interface ISelectResultFrom : ISelectResult
    {
    }

    public interface IDataSource
    {
    }

    public interface IDataSourceAs : IDataSource
    {
        IDataSource As(string alias);
    }

    public interface IJoin
    {
    }

    public interface IOrdering
    {
    }

    public interface ISortOrder : IOrdering
    {
        IOrdering Ascending();
        IOrdering Descending();
    }

    public interface IIndex
    {
    }

    public interface IValueIndex : IIndex
    {
    }

    public interface IFullTextIndex : IIndex
    {
        IFullTextIndex IgnoreAccents(bool ignoreAccents);
        IFullTextIndex SetLanguage(string? language);
    }

    public interface IValueIndexItem
    {
    }

    public interface IFullTextIndexItem
    {
    }

    public interface IResultSet : IEnumerable<Result>, IDisposable
    {
        List<Result> AllResults();
    }

    public interface IQuery : IDisposable
    {
        IResultSet Execute();
        string Explain();
    }

    public interface IFromRouter
    {
        IFrom From(IDataSource dataSource);
    }

    public interface IJoinRouter
    {
        IJoins Join(params IJoin[] joins);
    }

    public interface IWhereRouter
    {
        IWhere Where(IExpression expression);
    }

    public interface IGroupByRouter
    {
        IGroupBy GroupBy(params IExpression[] expressions);
    }

    public interface IHavingRouter
    {
        IHaving Having(IExpression expression);
    }

    public interface IOrderByRouter
    {
        IOrderBy OrderBy(params IOrdering[] orderings);
    }

    public interface ILimitRouter
    {
        ILimit Limit(IExpression limit);
        ILimit Limit(IExpression limit, IExpression? offset);
    }

    public interface ISelect : IQuery, IFromRouter { }
    public interface IFrom : IQuery, IJoinRouter, IWhereRouter, IGroupByRouter, IOrderByRouter, ILimitRouter { }
    public interface IJoins : IQuery, IWhereRouter, IGroupByRouter, IOrderByRouter, ILimitRouter { }
    public interface IWhere : IQuery, IGroupByRouter, IOrderByRouter, ILimitRouter { }
    public interface IGroupBy : IQuery, IHavingRouter, IOrderByRouter, ILimitRouter { }
    public interface IHaving : IQuery, IOrderByRouter, ILimitRouter { }
    public interface IOrderBy : IQuery, ILimitRouter { }
    public interface ILimit : IQuery { }

    public static class QueryBuilder
    {
        public static ISelect Select(params ISelectResult[] results) => new QueryImpl(results.Cast<SelectItem>().ToList(), false);

        public static ISelect SelectDistinct(params ISelectResult[] results) => new QueryImpl(results.Cast<SelectItem>().ToList(), true);
    }

    public static class SelectResult
    {
        public static ISelectResultAs Expression(IExpression expression) => new SelectItem((QExpr)expression, null);

        public static ISelectResultAs Property(string property) => new SelectItem(new PropertyNode(property, null), null);

        public static ISelectResultFrom All() => new SelectItem(new StarNode(null), null);
    }

    public static class DataSource
    {
        public static IDataSourceAs Collection(Collection collection) => new DataSourceImpl(collection.Database, collection.Name, null);

        public static IDataSourceAs Database(Database database) => new DataSourceImpl(database, database.Name, null);
    }

    public static class Expression
    {
        public static IExpression String(string? value) => new LiteralNode(value);
        public static IExpression Long(long value) => new LiteralNode(value);
        public static IExpression Int(int value) => new LiteralNode((long)value);
        public static IExpression Double(double value) => new LiteralNode(value);
        public static IExpression Boolean(bool value) => new LiteralNode(value);
        public static IExpression Date(DateTimeOffset value) => new LiteralNode(Values.FormatDate(value));
        public static IExpression Array(System.Collections.IList? value) => new LiteralNode(value == null ? null : Values.ToPlain(value));
        public static IPropertyExpression Property(string property) => new PropertyNode(property, null);
        public static IExpression All() => new StarNode(null);
        public static IExpression Not(IExpression expression) => new NotNode((QExpr)expression);
    }

    /// <summary>
    /// Meta offers four properties in this stub, while Couchbase Lite also has Meta.Expiration.
    /// SQL++ text can still reach expiration through META().expiration in the parser.
    /// </summary>
    public static class Meta
    {
        public static IMetaExpression ID => new MetaNode(MetaNode.IdKey, null);
        public static IMetaExpression Sequence => new MetaNode(MetaNode.SequenceKey, null);
        public static IMetaExpression IsDeleted => new MetaNode(MetaNode.DeletedKey, null);
        public static IMetaExpression RevisionID => new MetaNode(MetaNode.RevisionIdKey, null);
    }

    /// <summary>
    /// Only COUNT and CONTAINS are exposed here, whereas Couchbase Lite's Function class has many
    /// more, such as Avg, Sum, Lower and Upper.
    /// </summary>
    public static class Function
    {
        public static IExpression Count(IExpression expression) => new FunctionNode("COUNT", (QExpr)expression);

        public static IExpression Contains(IExpression expression, IExpression substring) =>
            new FunctionNode("CONTAINS", (QExpr)expression, (QExpr)substring);
    }

    public static class ArrayFunction
    {
        public static IExpression Contains(IExpression expression, IExpression value) =>
            new FunctionNode("ARRAY_CONTAINS", (QExpr)expression, (QExpr)value);
    }

    public static class FullTextFunction
    {
        public static IExpression Match(string indexName, string query) => new MatchNode(indexName, new LiteralNode(query));
    }

    public static class ArrayExpression
    {
        public static IVariableExpression Variable(string name) => new VariableNode(name);

        /// <summary>
        /// Only Any is offered in this stub. Couchbase Lite's ArrayExpression also has Every and
        /// AnyAndEvery, which here are reachable only through SQL++ text.
        /// </summary>
        public static IArrayExpressionIn Any(IVariableExpression variable) => new AnyBuilder((VariableNode)variable);

        private sealed class AnyBuilder(VariableNode variable) : IArrayExpressionIn, IArrayExpressionSatisfies
        {
            private QExpr? inExpression;

            public IArrayExpressionSatisfies In(IExpression expression)
            {
                inExpression = (QExpr)expression;
                return this;
            }

            public IExpression Satisfies(IExpression expression) =>
                new AnyEveryNode(AnyEveryNode.Kind.Any, variable.Name, inExpression!, (QExpr)expression);
        }
    }

    public static class Ordering
    {
        public static ISortOrder Expression(IExpression expression) => new OrderItem((QExpr)expression, false);

        public static ISortOrder Property(string property) => new OrderItem(new PropertyNode(property, null), false);
    }

    public static class IndexBuilder
    {
        public static IValueIndex ValueIndex(params IValueIndexItem[] items) =>
            new QueryIndex("value", items.Cast<IndexItem>().Select(x => x.Property).ToArray());

        public static IFullTextIndex FullTextIndex(params IFullTextIndexItem[] items) =>
            new QueryIndex("fulltext", items.Cast<IndexItem>().Select(x => x.Property).ToArray());
    }

    public static class ValueIndexItem
    {
        public static IValueIndexItem Property(string property) => new IndexItem(property);
    }

    public static class FullTextIndexItem
    {
        public static IFullTextIndexItem Property(string property) => new IndexItem(property);
    }

    internal sealed class IndexItem(string property) : IValueIndexItem, IFullTextIndexItem
    {
        public string Property { get; } = property;
    }

    /// <summary>An index definition: kind and indexed property paths (recorded by name in the database).</summary>
    internal sealed class QueryIndex(string kind, string[] items) : IValueIndex, IFullTextIndex
    {
        public string Kind { get; } = kind;
        public string[] Items { get; } = items;

        /// <summary>
        /// IgnoreAccents and SetLanguage ignore their argument and return the same index in this
        /// stub, whereas Couchbase Lite keeps both settings on the full-text index definition.
        /// </summary>
        public IFullTextIndex IgnoreAccents(bool ignoreAccents) => this;
        public IFullTextIndex SetLanguage(string? language) => this;
    }

    internal sealed class DataSourceImpl(Database database, string name, string? alias) : IDataSourceAs
    {
        public Database Database { get; } = database;
        public string Name { get; } = name;
        public string? Alias { get; } = alias;

        public IDataSource As(string alias) => new DataSourceImpl(Database, Name, alias);
    }

    internal sealed class SelectItem(QExpr expression, string? alias) : ISelectResultAs, ISelectResultFrom
    {
        public QExpr Expression { get; } = expression;
        public string? Alias { get; } = alias;

        public ISelectResult As(string alias) => new SelectItem(Expression, alias);
    }

    internal sealed class OrderItem(QExpr expression, bool descending) : ISortOrder
    {
        public QExpr Expression { get; } = expression;
        public bool Descending { get; } = descending;

        public IOrdering Ascending() => new OrderItem(Expression, false);
        IOrdering ISortOrder.Descending() => new OrderItem(Expression, true);
    }
}
